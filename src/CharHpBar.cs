/*
 * Keeps an HP bar UI object floating above its owner character and drives its slider from the
 * owner's hp divided by hpMax. SetMasterGameObject must run before the first Update, since Update
 * reads the CharData and the slider that it stores.
 */
using UnityEngine;

public class CharHpBar : MonoBehaviour
{
    GameObject masterGO = null;
    GameObject masterAniGO = null;
    Vector3 drawPos;
    CharData charData;
    UISlider slider;
    float val = 0.75f;

    void Update()
    {
        if (masterGO != null)
        {
            drawPos = masterAniGO.GetComponent<Transform>().position;
            drawPos = masterAniGO.GetComponent<Transform>().position;
            // Puts the bar 20 units above the top of the owner's "Character" child collider and
            // 301 lower on z.
            drawPos.y += masterAniGO.GetComponent<BoxCollider>().bounds.size.y + 20;
            drawPos.z -= 301;

            this.GetComponent<Transform>().position = drawPos;
        }

        val = charData.hp / charData.hpMax;
        // Clamps the ratio to 0..1 before showing it; for example, hp 120 of 100 shows a full bar
        // and a negative hp shows an empty one.
        if (val != slider.sliderValue)
        {
            if (val < 0) val = 0;
            if (val > 1) val = 1;

            slider.sliderValue = val;
        }
    }

    public void SetMasterGameObject(GameObject target)
    {
        masterGO = target;
        masterAniGO = Utility.FindGameObject(masterGO, "Character");
        charData = masterGO.GetComponent<CharData>();

        UISlider[] com = this.GetComponentsInChildren<UISlider>();
        slider = com[0];

        GameObject name = Utility.FindGameObject(this.gameObject, "Label Name");
        Vector3 pos = name.GetComponent<Transform>().localPosition;
        pos.z = -1;
        name.GetComponent<Transform>().localPosition = pos;
    }

    private void OnDestroy()
    {
        masterGO = null;
        masterAniGO = null;
        charData = null;
        slider = null;
    }
}

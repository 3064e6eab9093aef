/*
 * Per-object data for a map object: ids, generation position, hit points defaulting to 100, and an
 * immunity time.
 */
using UnityEngine;

public class MassData : MonoBehaviour
{
    public int keyID;
    public int massID;
    public int genPosition;

    public float Hp = 100;
    public float HpMax = 100;

    public float ImmuneTime;
}

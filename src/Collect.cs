using UnityEngine;

/// <summary>
/// A gold or exp pickup that pops up from a building after a harvest or reward. When its drop-up
/// animation ends the amount goes to the player and the pickup leaves the dropped total.
/// </summary>
public class Collect : MonoBehaviour
{
	public enum CollectType { Gold, Exp }

	public CollectType collectType;
	public int collectValue;

	public void SetCollect(GameObject srcObj, CollectType type, int val)
	{
		collectType = type;
		collectValue = val;
		transform.position = srcObj.transform.position;
	}

	public void StartDropUpAnimation()
	{
		TweenPosition tp = gameObject.AddComponent<TweenPosition>();
		tp.method = UITweener.Method.EaseOut;
		tp.style = UITweener.Style.Once;
		tp.duration = 0.5f;
		tp.from = transform.localPosition;
		tp.to = new Vector3(transform.localPosition.x, transform.localPosition.y + 60, transform.localPosition.z);
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "EndDropUpAnimation";
	}

	void EndDropUpAnimation()
	{
		if (collectType == CollectType.Gold) {
			UserData.Instance.UserGoldChange(collectValue);
		}
		else {
			UserData.Instance.UserExpChange(collectValue);
		}
		UserData.Instance.droppedCollectGold -= collectValue;
		Destroy(gameObject);
	}
}

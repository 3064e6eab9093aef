using UnityEngine;

/// <summary>
/// Shared base for plugin interfaces. The native module answers through UnitySendMessage to the
/// notifier object and method; with no device (no current activity) there is no module, so an
/// ad or request that cannot go through answers its failure code to the notifier itself.
/// </summary>
public class DRATADEXCommonPluginInterface
{
	protected AndroidJavaObject activity;
	protected string notifierObjName;
	protected string notifierFuncName;

	protected void AnswerWithoutDevice(int resultCode)
	{
		GameObject notifier = activity == null && notifierObjName != null ? GameObject.Find(notifierObjName) : null;
		if (notifier != null)
		{
			notifier.SendMessage(notifierFuncName, resultCode.ToString());
		}
	}
}

using UnityEngine;

/// <summary>
/// The message NGUITools.Broadcast hands to each module's StartModule: which module (mtype) and
/// what to do (msub).
/// </summary>
public class ModuleMsg
{
	public ModuleType.TYPE mtype;
	public string msub;
}

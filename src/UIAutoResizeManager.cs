/*
 * Holds only a name string, empty by default, with no behaviour of its own.
 */
using UnityEngine;

public class UIAutoResizeManager : MonoBehaviour
{
	public string mainGOName = string.Empty;
}

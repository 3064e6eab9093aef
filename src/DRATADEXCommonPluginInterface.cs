/*
 * Empty shared base class that the Tapjoy plugin interface derives from.
 */
using UnityEngine;

public class DRATADEXCommonPluginInterface
{
	
}

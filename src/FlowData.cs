/*
 * Holds a flow id and an integer value that defaults to 10.
 */
using UnityEngine;

public class FlowData : MonoBehaviour
{
    public int flowID;

    public int val = 10;
}

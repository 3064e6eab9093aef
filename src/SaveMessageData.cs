/*
 * Serializable record pairing a messages string with a new-message flag for saving.
 */
using UnityEngine;

[System.Serializable]
public class SaveMessageData
{
    public string messages;
    public bool isNew;
}

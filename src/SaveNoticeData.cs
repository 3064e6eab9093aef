/*
 * Serializable record holding only a single integer notice ID for saving.
 */
using UnityEngine;

[System.Serializable]
public class SaveNoticeData
{
    public int noticeID;
}

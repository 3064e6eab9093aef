/*
 * Serializable record of one player achievement: refId indexes the achievement definitions,
 * completedNum counts progress, and CreateAchivement returns a zeroed entry.
 */
using System;
using UnityEngine;

[Serializable]
public class AchivementData
{
  public int refId;
  public int completedNum;
  public bool completed;

  public AchivementData()
  {
  }

  public static AchivementData CreateAchivement(int index)
  {
    AchivementData achivement = new AchivementData();
    achivement.refId = index;
    achivement.completedNum = 0;
    achivement.completed = false;
    return achivement;
  }
}

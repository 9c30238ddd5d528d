/*
 * Tells single from double taps on a mission button: a lone tap opens the mission dialog after
 * 0.25 s, while a second tap within that time only logs the selection.
 */
using UnityEngine;

[System.Serializable]
public class MissionSelect : IgnoreTimeScale
{
    public int stageIndex;
    private int TapCount;
    private float tapTime;

    public virtual void OnClick()
    {
        tapTime=0;
        TapCount++;
        if(TapCount>1)
        {
            Debug.Log("Selected : "+stageIndex);
            TapCount=0;
            tapTime=0;
            Debug.Log("Double Tap");
        }
    }

    public virtual new void Update()
    {
        UpdateRealTimeDelta();
        if(TapCount==1)
        {
            // Uses realTimeDelta from IgnoreTimeScale instead of Time.deltaTime, and OnClick
            // resets tapTime, so the wait counts from the latest tap.
            tapTime+=realTimeDelta;
            if(tapTime>0.25f)
            {
                TapCount=0;
                tapTime=0;
                Mission.Manager.OnMissionDialog(stageIndex);
                Debug.Log("Single Tap");
            }
        }
    }
}

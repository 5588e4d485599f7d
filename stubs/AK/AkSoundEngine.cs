// Stand-in for Wwise's AkSoundEngine: every call succeeds and no sound is played.
using System;
using UnityEngine;

public static class AkSoundEngine
{
    private static uint lastBankId;

    public static AKRESULT Suspend()
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT WakeupFromSuspend()
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT PostTrigger(string in_pszTrigger, GameObject in_gameObjectID)
    {
        return AKRESULT.AK_Success;
    }

    /// <summary>
    /// Returns 0, which Wwise treats as the invalid playing id of a failed post; real Wwise returns
    /// a playing id.
    /// </summary>
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        return 0;
    }

    public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnregisterGameObj(GameObject gameObject)
    {
        return AKRESULT.AK_Success;
    }

    public static AKRESULT LoadBank(string in_pszString, int in_memPoolId, out uint out_bankID)
    {
        out_bankID = ++lastBankId;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnloadBank(string in_pszString, IntPtr in_pInMemoryBankPtr)
    {
        return AKRESULT.AK_Success;
    }
}

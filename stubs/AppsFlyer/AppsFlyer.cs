// Stand-in for the AppsFlyer Unity SDK's AppsFlyer: every call succeeds and nothing is tracked.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setIsDebug(bool isDebug)
    {
    }

    public static void setIsSandbox(bool isSandbox)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void setCustomerUserID(string id)
    {
    }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
    }

    public static void trackEvent(string eventName, string eventValue)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}

/*
 * Starts ThinkingAnalytics and registers DynamicProp for dynamic super properties, but only when
 * UserAnalyticsSystem.ShuShuActive returns true.
 */
using ThinkingAnalytics;
using UnityEngine;

public class SDKInit
{
    public static void Init()
    {
        if (UserAnalyticsSystem.ShuShuActive())
        {
            ThinkingAnalyticsAPI.StartThinkingAnalytics();
            ThinkingAnalyticsAPI.SetDynamicSuperProperties(new DynamicProp());
        }
    }
}

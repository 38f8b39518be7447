/*
 * Sends the menu's events through Unity Analytics: two section visits with no parameters, and a
 * pressed link that carries its text under the key "link".
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The events the menu reports to analytics.
/// </summary>
public static class AnalyticsManager
{
    public static void SendGemSection()
    {
        Analytics.CustomEvent("gem_section", null);
    }

    public static void SendCollectibleSection()
    {
        Analytics.CustomEvent("collectible_section", null);
    }

    public static void SendLinkPressed(string link)
    {
        Analytics.CustomEvent("link_pressed", new Dictionary<string, object> { { "link", link } });
    }
}

// Stand-ins for the outside services that ApplicationView and GamEndView start: analytics, the
// distribution channel, cross-promotion, the rating prompt, ads and billing. None reaches a server;
// each prints what it would do. Billing always answers unpaid; only a test's own call changes that.
using System;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("[analytics] started, channel " + channelId);
        }
    }
}

namespace CrossChannel
{
    public static class ChannelSettings
    {
        public static string channelName = "default";
    }
}

namespace CA
{
    /// <summary>Cross-promotion: once requested it can show, then again internalHour hours after it showed.</summary>
    public static class CloudAtlas
    {
        public static float internalHour;
        public static float autoDisappearSeconds;
        static bool _requested;
        static float _shownAt = float.NegativeInfinity;

        public static void Request(string channel)
        {
            _requested = true;
            Console.WriteLine("[cross-promotion] requested for " + channel);
        }

        public static bool canShow { get { return _requested && Time.time - _shownAt >= internalHour * 3600; } }

        public static void Show(Action onClosed)
        {
            if (!canShow) return;
            _shownAt = Time.time;
            Console.WriteLine("[cross-promotion] shown");
            Engine.Later(() =>
            {
                Console.WriteLine("[cross-promotion] closed");
                if (onClosed != null) onClosed();
            }, autoDisappearSeconds);
        }
    }
}

public static class iRate
{
    public static int daysUntilPrompt;
    public static bool promptAtLaunch;
    public static string rateUrl;
    public static int usesUntilPrompt;
}

/// <summary>Ads: a banner, and an interstitial that is ready again 30 seconds after it showed.</summary>
public static class ADController
{
    static float _readyAt = float.NegativeInfinity;

    public static bool CanShowInterstAd { get { return Time.time >= _readyAt; } }

    public static void ShowBanner() { Console.WriteLine("[ads] banner shown"); }
    public static void HideBanner() { Console.WriteLine("[ads] banner hidden"); }

    public static void ShowInterstitial()
    {
        Console.WriteLine("[ads] interstitial shown");
        _readyAt = Time.time + 30;
    }

    public static void TryShowInterestitial()
    {
        if (!IAPHelper.paidUser && CanShowInterstAd) ShowInterstitial();
    }
}

/// <summary>Billing: no purchase can be made here.</summary>
public static class IAPHelper
{
    public static bool paidUser { get; set; }
    public static bool inPurchasing { get; set; }
}

// Stand-in for the Heyzap ad SDK: no real ads. Fetch makes an ad "available", a show prints one
// line on standard output and sends the listener the events a real show sends; a banner reports
// "loaded" on the next engine frame.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static string PublisherId { get; private set; }

        /// <summary>Host/test-only switch: while false, Fetch makes no ad available.</summary>
        public static bool NetworkAvailable { get; set; } = true;

        public static void Start(string publisherId, int options)
        {
            PublisherId = publisherId;
        }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; }
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
    }

    public class HZBannerShowOptions
    {
        public string Position { get; set; } = "bottom";
    }

    /// <summary>
    /// One kind of full-screen ad: available once fetched, used up by a show and fetched again
    /// after it, as the real SDK does.
    /// </summary>
    internal class AdUnit
    {
        private readonly string kind;
        private bool available;
        public Action<string, string> listener;

        public AdUnit(string kind)
        {
            this.kind = kind;
        }

        public bool IsAvailable()
        {
            return available;
        }

        public void Fetch()
        {
            available = HeyzapAds.NetworkAvailable;
        }

        public void Show(HZShowOptions options, params string[] results)
        {
            string tag = options?.Tag;
            if (!available)
            {
                Send("failed", tag);
                return;
            }
            available = false;
            Console.WriteLine("[Heyzap] " + kind + " shown (" + tag + ")");
            Send("show", tag);
            foreach (string result in results)
            {
                Send(result, tag);
            }
            Send("hide", tag);
            Fetch();
        }

        public void Send(string adState, string adTag)
        {
            listener?.Invoke(adState, adTag);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static readonly AdUnit unit = new AdUnit("interstitial");

        public static void Fetch() => unit.Fetch();
        public static bool IsAvailable() => unit.IsAvailable();
        public static void ShowWithOptions(HZShowOptions options) => unit.Show(options);
        public static void SetDisplayListener(AdDisplayListener listener) => unit.listener = listener == null ? null : new Action<string, string>(listener);

        /// <summary>Host/test-only: sends this event to the listener (e.g. "click").</summary>
        public static void SimulateEvent(string adState, string adTag) => unit.Send(adState, adTag);
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static readonly AdUnit unit = new AdUnit("rewarded video");

        public static void Fetch() => unit.Fetch();
        public static bool IsAvailable() => unit.IsAvailable();
        public static void ShowWithOptions(HZIncentivizedShowOptions options) => unit.Show(options, "incentivized_result_complete");
        public static void SetDisplayListener(AdDisplayListener listener) => unit.listener = listener == null ? null : new Action<string, string>(listener);

        /// <summary>Host/test-only: sends this event to the listener.</summary>
        public static void SimulateEvent(string adState, string adTag) => unit.Send(adState, adTag);
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;

        public static bool IsShowing { get; private set; }

        /// <summary>Position of the banner last shown (kept after Hide).</summary>
        public static string Position { get; private set; }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            string position = options?.Position ?? "bottom";
            if (!IsShowing || Position != position)
            {
                Console.WriteLine("[Heyzap] banner shown (" + position + ")");
            }
            IsShowing = true;
            Position = position;
            // The banner loads in the background: "loaded" comes a frame later.
            UnityEngine.Engine.s_nextFrame.Add(() => SimulateEvent("loaded", null));
        }

        public static void Hide()
        {
            IsShowing = false;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>Host/test-only: sends this event to the listener (e.g. "error", "click").</summary>
        public static void SimulateEvent(string adState, string adTag)
        {
            listener?.Invoke(adState, adTag);
        }
    }
}

// Stand-in for the Fyber ad network: once started, every request finds an ad on the next frame; shown ads are logged.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { RewardedVideo, Interstitial, Banner }

    public static class AdNetwork
    {
        private static bool started;

        static AdNetwork()
        {
            StandIn.OnReset += () => started = false;
        }

        public static void Start()
        {
            started = true;
            Debug.Log("[Fyber] started");
        }

        /// <summary>
        /// Answers on the next frame with an ad, or with the reason there is none.
        /// </summary>
        public static void Request(AdFormat format, string placementId, Action<Ad> found, Action<string> failed)
        {
            bool ready = started;
            StandIn.Later(() =>
            {
                if (ready)
                {
                    found(new Ad(format, placementId));
                }
                else
                {
                    failed("ad network not started");
                }
            });
        }
    }

    public class Ad
    {
        public AdFormat Format { get; private set; }
        public string PlacementId { get; private set; }

        internal Ad(AdFormat format, string placementId)
        {
            Format = format;
            PlacementId = placementId;
        }

        /// <summary>
        /// Started next frame, then finished the frame after; a rewarded video then rewards.
        /// </summary>
        public void Show(Action started, Action finished, Action rewarded)
        {
            Debug.Log("[Fyber] show " + Format + " " + PlacementId);
            StandIn.Later(() =>
            {
                started();
                StandIn.Later(() =>
                {
                    finished();
                    if (Format == AdFormat.RewardedVideo)
                    {
                        Debug.Log("[Fyber] reward " + PlacementId);
                        rewarded();
                    }
                });
            });
        }

        public void Close()
        {
            Debug.Log("[Fyber] close " + Format + " " + PlacementId);
        }
    }
}

// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown. Whether
// an ad is ready and how a shown ad ends are the player's settings (`ad ready|unready|finished|skipped|failed`).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId) => isInitialized = true;
        public static bool IsReady(string placementId = null) => ready;

        public static void Show(string zoneId, ShowOptions options)
        {
            Engine.Print("Ad shown" + (zoneId == null ? "" : " (" + zoneId + ")"));
            ShowResult outcome = result;
            Engine.Later(() => options?.resultCallback?.Invoke(outcome), Engine.FrameTime);
        }
    }
}

// Stand-in for the Appodeal ad service: nothing is shown; each call is recorded for the host to print.
using System.Collections.Generic;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int SKIPPABLE_VIDEO = 2;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;

        /// <summary>
        /// What the game asked for, in order, e.g. "show BANNER_TOP" or "hide BANNER".
        /// </summary>
        public static List<string> Log = new List<string>();

        public static void disableLocationPermissionCheck()
        {
        }

        public static void confirm(int adTypes)
        {
            Log.Add("confirm " + Kinds(adTypes));
        }

        public static void initialize(string appKey, int adTypes)
        {
            Log.Add("initialize " + Kinds(adTypes));
        }

        public static bool show(int adTypes)
        {
            Log.Add("show " + Kinds(adTypes));
            return false;
        }

        public static void hide(int adTypes)
        {
            Log.Add("hide " + Kinds(adTypes));
        }

        static string Kinds(int adTypes)
        {
            List<string> kinds = new List<string>();
            if ((adTypes & INTERSTITIAL) != 0) kinds.Add("INTERSTITIAL");
            if ((adTypes & SKIPPABLE_VIDEO) != 0) kinds.Add("SKIPPABLE_VIDEO");
            if ((adTypes & BANNER) != 0) kinds.Add("BANNER");
            if ((adTypes & BANNER_BOTTOM) != 0) kinds.Add("BANNER_BOTTOM");
            if ((adTypes & BANNER_TOP) != 0) kinds.Add("BANNER_TOP");
            return string.Join("|", kinds.ToArray());
        }
    }
}

namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The game imports this namespace but calls nothing in it.
    /// </summary>
    public interface IAppodealAdsClient
    {
    }
}

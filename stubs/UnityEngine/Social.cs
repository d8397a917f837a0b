// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the UnityEngine.UI namespace.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        // Every ReportProgress seen by the default platform, as "ID:progress".
        public static List<string> Reported = new List<string>();
        public static ISocialPlatform Active { get; set; } = new DefaultPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        internal static void Reset() { Reported.Clear(); Active = new DefaultPlatform(); }

        // No service: sign-in fails, progress is only recorded.
        sealed class DefaultPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                Reported.Add(achievementID + ":" + progress.ToString(CultureInfo.InvariantCulture));
                callback?.Invoke(false);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // The scripts import this namespace but use none of its types.
    public static class Placeholder { }
}

// Stand-in for the Google Play Games sign-in service: there is no account here, so sign-in always
// answers "not signed in"; achievement reports are recorded in Social.Reported and unlock nothing.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Google Play Games: not signed in");
            callback(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.Reported.Add(achievementID + ":" + progress.ToString(CultureInfo.InvariantCulture));
            callback(false);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The game imports this namespace but calls nothing in it.
    /// </summary>
    public enum SignInStatus
    {
    }
}

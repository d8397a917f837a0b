using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System;

public class GPSController : MonoBehaviour {

    public GPSButton GPSControllerImage;

    void Awake()
    {

    }

    /// <summary>
    /// Activates the Play Games platform before every sign-in attempt; the result callback ignores
    /// success and failure.
    /// </summary>
    public void TryConnectedGPS()
    {
        PlayGamesPlatform.Activate();

        Action<bool> kk = new Action<bool>(delegate (bool success)
        {
        });

        Social.localUser.Authenticate(kk);
    }

}

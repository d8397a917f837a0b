/*
 * Activates the Play Games platform and asks Social.localUser to authenticate; the empty callback
 * ignores the result.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPSController : MonoBehaviour {

    public GPSButton GPSControllerImage;

    void Awake()
    {

    }

    public void TryConnectedGPS()
    {
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(delegate (bool success)
        {
        });
    }

}

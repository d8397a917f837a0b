/*
 * Keeps one ad controller alive across scene loads and routes banner and interstitial requests to
 * the Appodeal SDK. Start keeps the first instance in the static field and initializes the SDK
 * once, because any later duplicate destroys itself before reaching initialization. The public
 * methods then show or hide ads by type.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ADController : MonoBehaviour {

    public static ADController instance;
    string appKey = "YOUR_APPODEAL_APP_KEY";

    void Start()
    {
        // A menu scene loaded again brings its own controller; the one already kept stays.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        Appodeal.disableLocationPermissionCheck();
        Appodeal.confirm(Appodeal.SKIPPABLE_VIDEO);

        // The bitmask initializes the interstitial and banner types, which are the ones the show
        // and hide methods below use.
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER);
    }

    public void ShowTopBanner()
    {     
        Appodeal.show(Appodeal.BANNER_TOP);
    }

    public void ShowBottomBanner()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void HideBanner()
    {
        Appodeal.hide(Appodeal.BANNER);
    }

    public void ShowFullAD()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

}

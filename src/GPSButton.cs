/*
 * Turns a click on this 2D button into a Google Play Games sign-in attempt through the parent
 * GPSController. Update hit-tests each left-button press through the interface camera and ignores
 * presses while the main-screen interface is paused. On a hit it plays a click sound, sets the
 * Animator's Clicked flag and calls TryConnectedGPS.
 */
using UnityEngine;

public class GPSButton : MonoBehaviour {

    public GPSController ParentObject;
    public Camera InterfaceCamera;
    public AudioSource CurrentAudioSource;
    public Sprite ConnectedSprite;
    public GameObject AvatarBorder;
    public bool ConnectedToGPS;

    public void CheckConnected()
    {
        ParentObject.TryConnectedGPS();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The pause check applies only in scene index 0, where an InterfaceController object
            // with MainScreenInterface must exist.
            if (Application.loadedLevel == 0 && GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused)
            {
                return;
            }
            
            Vector3 position = InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 mPos2d = new Vector2(position.x, position.y);

            // OverlapPoint returns a single collider. If a different collider at that point is
            // returned, this button does not react.
            Collider2D hitObject = Physics2D.OverlapPoint(mPos2d);
            if (hitObject && hitObject.GetComponent<Collider2D>().gameObject == gameObject)
            {
                if (ResourcesCache.SoundOn)
                {
                    CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                }

                // The Clicked flag stays set until ClickedRelease clears it from an
                // animation event.
                GetComponent<Animator>().SetBool("Clicked", true);
                ParentObject.TryConnectedGPS();
            }
        }        
    }

    public void ClickedRelease()
    {
        GetComponent<Animator>().SetBool("Clicked", false);
    }
}

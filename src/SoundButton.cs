/*
 * Toggles game sound on and off when its 2D collider is clicked under the interface camera.
 * ResourcesCache.SoundOn holds the state, which is saved to PlayerPrefs under SoundOn as 1 or 0,
 * and the listener pause, the BackgroundMusic source and the SoundOffPicture overlay are switched
 * to match it. Start brings the overlay in line with the stored state.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {

	public GameObject SoundOffPicture;

	void Start () 
	{
		if (ResourcesCache.SoundOn)
			SoundOffPicture.SetActive(false);
		else
			SoundOffPicture.SetActive(true);
	}
	
	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			Camera InterfaceCamera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
			AudioSource CurrentAudioSource;

			Vector3 MouseWorldPos = (InterfaceCamera.ScreenToWorldPoint(Input.mousePosition));
			Vector2 MouseWorldPos2 = new Vector2(MouseWorldPos.x, MouseWorldPos.y);

			Collider2D HitCollider = Physics2D.OverlapPoint(MouseWorldPos2);


			// The click sound plays from InterfaceController in scene 0 and from GameFlow in other
			// scenes.
			if(Application.loadedLevel == 0)
				CurrentAudioSource = GameObject.Find("InterfaceController").GetComponent<AudioSource>();
			else
				CurrentAudioSource = GameObject.Find("GameFlow").GetComponent<AudioSource>();

			if (HitCollider && HitCollider.GetComponent<Collider2D>().gameObject == this.gameObject)
			{
				this.GetComponent<Animator>().SetBool("Clicked", true);

				// The click is heard only when turning sound off, because this check runs before
				// the state flips.
				if (ResourcesCache.SoundOn)
					CurrentAudioSource.PlayOneShot(ResourcesCache.Click);

				if (!ResourcesCache.SoundOn)
				{
					AudioListener.pause = false;

					ResourcesCache.SoundOn = true;
					PlayerPrefs.SetInt("SoundOn", 1);

					SoundOffPicture.SetActive(false);

					GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Play();
				}
				else if (ResourcesCache.SoundOn == true)
				{
					AudioListener.pause = true;

					ResourcesCache.SoundOn = false;
					PlayerPrefs.SetInt("SoundOn", 0);

					SoundOffPicture.SetActive(true);

					GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
				}
			}			
		}
	}

	public void ClickedRelease()
	{
		// Clears the Clicked flag that Update sets on a click.
		this.GetComponent<Animator>().SetBool("Clicked", false);
	}
}

/*
 * Keeps one background-music player alive across scene loads and switches between numbered tracks
 * loaded from Resources with a volume dip. Start runs PlayMusic, which keeps the first instance
 * and plays track 0. ChangeTrack only records the next index and starts the fade; Update lowers
 * the volume, swaps the clip at zero and raises it back.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

	public enum AudioFadeType
	{
		Normal,
		FadeIn,
		FadeOut
	}
	
	public AudioFadeType Fade; 
	public static BackgroundMusic	instance = null;	
	public int				NewTrackIndex , CurrentTrackIndex;
	
	// Use this for initialization
	void Start () {
		PlayMusic ();
	}
	
	public void PlayMusic () {
		NewTrackIndex = 0;
		// A second copy of this object destroys itself, so only the first instance plays.
		if (instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		//if not, set instance to this
		else {
			instance = this;
		}
		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad(this.gameObject);
		//Play music
		GetComponent<AudioSource>().clip = Resources.Load<AudioClip> ("Music/CoddyMusic_"+NewTrackIndex.ToString());
		CurrentTrackIndex=NewTrackIndex;
		GetComponent<AudioSource>().loop = true;
		if (ResourcesCache.SoundOn==true)	GetComponent<AudioSource>().Play();
	}
	public void ChangeTrack (int _NewTrackIndex)
	{
		NewTrackIndex = _NewTrackIndex;
		// Despite its name, FadeIn lowers the volume by 2 per second, so from full volume 1 the
		// clip swap happens after about half a second.
		Fade = AudioFadeType.FadeIn;		
	}
	void Update () {
	    if (Fade == AudioFadeType.FadeIn)
    	{
			GetComponent<AudioSource>().volume -= 2 *Time.deltaTime;
		}
		if (GetComponent<AudioSource>().volume <= 0)
		{
			GetComponent<AudioSource>().clip = Resources.Load<AudioClip> ("Music/CoddyMusic_"+NewTrackIndex.ToString());
			CurrentTrackIndex=NewTrackIndex;
			GetComponent<AudioSource>().loop = true;
			if (ResourcesCache.SoundOn==true)	GetComponent<AudioSource>().Play();
			// FadeOut is checked next in this same frame, so the volume starts rising at once and
			// the state returns to Normal on reaching 1.
			Fade = AudioFadeType.FadeOut;
		}
	    if (Fade == AudioFadeType.FadeOut)
    	{
			GetComponent<AudioSource>().volume += 2 *Time.deltaTime;
		}
		if (GetComponent<AudioSource>().volume >= 1)
		{
			Fade = AudioFadeType.Normal;
		}
	}	
}

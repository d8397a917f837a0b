/*
 * UI panel hooks: start the game scene load through GameFlow, play the panel sound if enabled, or
 * return to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScenePanels : MonoBehaviour {

	public GameFlow MainFlow;

	public void StartLoading(){
		MainFlow.LoadGameScene ();
	}

	public void PlaySoundOpen(){
		if (ResourcesCache.SoundOn){
			BackgroundMusic.instance.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.MainScreenPanels);
		}
	}

	public void LoadMainScene(){
		// Set before the async load so code in scene 0 can read the flag.
		ResourcesCache.MainScenePreload = true;
		SceneManager.LoadSceneAsync (0);
	}
}

/*
 * Animation-event handlers that step the main screen's intro in order. When the splash logo ends,
 * both panels close. Later events play the light sound and drop the main text. The last event
 * enables the menu buttons, checks the GooglePlusButton's connection, and shows the language hint
 * and the top banner. Each sound plays only while ResourcesCache.SoundOn is set.
 */
using UnityEngine;

public class MainSceneAnimationEvents : MonoBehaviour 
{
	public MainScreenInterface AnimationController;
	
	public void SplashLogoAnimCompleted()
	{
		AnimationController.TopAnimPanel.GetComponent<Animator>().SetBool("ClosePanel", true);
		AnimationController.BottomAnimPanel.GetComponent<Animator>().SetBool("ClosePanel", true);
		if ( ResourcesCache.SoundOn ) AnimationController.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.MainScreenPanels);
	}
	
	public void EnableLightSound()
	{
		if ( ResourcesCache.SoundOn ) AnimationController.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.MainScreenLight);
	}
	
	public void DropdownMainText()
	{
		AnimationController.AnimMainText.GetComponent<Animator>().SetBool("DropDownText", true);
		if ( ResourcesCache.SoundOn ) AnimationController.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.CreateLevel);
	}
	
	/// <summary>
	/// Called last in the sequence; it turns on the same buttons that MainScreenInterface.Awake
	/// enables directly when the intro is skipped.
	/// </summary>
	public void EnableAllButtons()
	{
		AnimationController.OptionsButton.SetActive(true);
		AnimationController.GooglePlusButton.SetActive(true);
		AnimationController.GooglePlusButton.GetComponent<GPSButton>().CheckConnected();
		AnimationController.ExitButton.SetActive(true);
		AnimationController.PlayButton.SetActive(true);
		AnimationController.HintButton.SetActive(true);

		AnimationController.ShowLanguageChange ();
		ADController.instance.ShowTopBanner ();
	}
}

/*
 * Pauses the game while a panel is open and unpauses it when the panel closes. Scene index 0 keeps
 * its pause flag on the MainScreenInterface of InterfaceController; other scenes use GameFlow,
 * which Start caches in MainFlow, so DestroyPanel depends on Start having run.
 */
using UnityEngine;

public class InterfacePanel : MonoBehaviour {

	public GameFlow MainFlow;


	void Start () 
	{
		//если игра не в главном меню
		if (Application.loadedLevel != 0)
		{
			MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
			MainFlow.IsPaused = true;
		}
		else
		{
			GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused = true;
		}
	}

	public void DestroyPanel()
	{
		if (Application.loadedLevel != 0)
		{
			// An open ChangeLanguagePanel keeps the pause on, unless this panel is that one.
			if (GameObject.Find("ChangeLanguagePanel") == null || this.gameObject.name == "ChangeLanguagePanel")
				MainFlow.IsPaused = false;
			Destroy(this.gameObject);
		}
		else
		{
			if (GameObject.Find("ChangeLanguagePanel") == null || this.gameObject.name == "ChangeLanguagePanel")
				GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused = false;
			Destroy(this.gameObject);
		}
	}
}

/*
 * Puts a selection frame over one of four language buttons and saves the chosen language index.
 * Start makes the frame from a cached prefab under this panel, reads the stored index (0 if none)
 * and moves the frame onto that button. ApplyLocalization saves NewLocalization, has
 * ResourcesCache load it, then refreshes all text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguagePanel : MonoBehaviour {

	public Transform En_Button; 
	public Transform Ru_Button;
	public Transform Ge_Button;
	public Transform Ukr_Button; 

	public int 		 NewLocalization;

	private GameObject SelectionLanguage;
//--
	void Start () 
	{	
		SelectionLanguage = Instantiate( ResourcesCache.SelectionAlgorithm );
		// Passing false keeps the prefab's local values, so later localPosition writes are
		// relative to this panel.
		SelectionLanguage.transform.SetParent( transform , false );

		NewLocalization = PlayerPrefs.GetInt("Localization" , 0 );

		SelectLocalizationButton( NewLocalization );
	}

//-- Ставим рамку на выбранный язык
	public void SelectLocalizationButton( int Selection )
	{
		// Cases 0 to 3 match En, Ru, Ge and Ukr; any other value leaves the frame where it was.
		switch( Selection )
		{
			case 0:
				//0.4468994
				Vector3 NewPosition1 = En_Button.localPosition;

				NewPosition1.z = 0;
				NewPosition1.y = 0.4468994f;
				// Example: a button at local x 0.2 gives the frame x 0.2125, y 0.4468994, z 0.
				NewPosition1.x = NewPosition1.x + 0.0125f;

				SelectionLanguage.transform.localPosition = NewPosition1;
				break;

			case 1:
				//0.4468994
				Vector3 NewPosition2 = Ru_Button.localPosition;

				NewPosition2.z = 0;
				NewPosition2.y = 0.4468994f;
				NewPosition2.x = NewPosition2.x + 0.0125f;

				SelectionLanguage.transform.localPosition = NewPosition2;
				break;

			case 2:
				//0.4468994
				Vector3 NewPosition3 = Ge_Button.localPosition;

				NewPosition3.z = 0;
				NewPosition3.y = 0.4468994f;
				NewPosition3.x = NewPosition3.x + 0.0125f;

				SelectionLanguage.transform.localPosition = NewPosition3;
				break;

			case 3:
				//0.4468994
				Vector3 NewPosition4 = Ukr_Button.localPosition;

				NewPosition4.z = 0;
				NewPosition4.y = 0.4468994f;
				NewPosition4.x = NewPosition4.x + 0.0125f;

				SelectionLanguage.transform.localPosition = NewPosition4;
				break;
		}
	}

//-- При выборе языка тапом
	public void ApplyLocalization()
	{
		PlayerPrefs.SetInt("Localization" , NewLocalization );

		// The text refresh must follow loading, or labels would keep the previous language.
		ResourcesCache.GetLocalization( NewLocalization );

		ResourcesCache.ApplyLocalizationAllText();
	}
}

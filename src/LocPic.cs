/*
 * Swaps the SpriteRenderer's sprite to match the current language, once on Start and again
 * whenever RefreshPic is called.
 */
using UnityEngine;

public class LocPic : MonoBehaviour
 {
	public Sprite En;
	public Sprite Ru;
	public Sprite Ge;

    void Start()
    {
        RefreshPic();
    }

    public void RefreshPic()
    {
        if (ResourcesCache.AppLocalization != null)
        {
            // LangType.ukr has no case, so the sprite is left unchanged for it, as it is when
            // AppLocalization is null.
            switch (ResourcesCache.AppLocalization.currentLanguage)
            {
                case LocalizationManager.LangType.en:
			beEn();
                    break;
                case LocalizationManager.LangType.ru:
			beRu();
                    break;
                case LocalizationManager.LangType.ge:
			beGe();
                    break;
            }
        }
    }

	private void beEn(){
		// Looks up the SpriteRenderer on each call.
		this.GetComponent<SpriteRenderer>().sprite = En;
	}

	private void beRu(){
		this.GetComponent<SpriteRenderer>().sprite = Ru;
		
	}

	private void beGe(){
		this.GetComponent<SpriteRenderer>().sprite = Ge;

	}
}

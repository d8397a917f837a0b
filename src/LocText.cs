/*
 * Fills the attached TextMesh with the string found by LangGroup and LangID, on Start and on each
 * RefreshText call.
 */
using UnityEngine;
using System;


public class LocText : MonoBehaviour {
    public string LangGroup;
    public string LangID;

    void Start()
    {
        RefreshText();
    }

    public void RefreshText()
    {
		// Only LangGroup is checked, so an unmatched LangID shows the manager's fallback text.
		if (this.GetComponent<TextMesh>() != null && ResourcesCache.AppLocalization != null && LangGroup != String.Empty) {
            this.GetComponent<TextMesh>().text = ResourcesCache.AppLocalization.GetLocTest(LangGroup, LangID);
		}
    }
}

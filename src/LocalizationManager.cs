/*
 * Loads one language's XML from Resources, checks that its meta language node matches the expected
 * file name, and then answers string lookups by group and id from that document. The constructor
 * must run LoadXML before GetLocTest can find anything.
 */
using UnityEngine;
using System.Xml; 

public class LocalizationManager 
{
    /// <summary>
    /// Static, so it is shared by every instance, and constructing a manager for another language
    /// replaces the strings that all instances return.
    /// </summary>
    static XmlDocument LanguageXML = new XmlDocument();

    public LangType currentLanguage;

    public LocalizationManager(LangType SelectedLanguage)
    {
        currentLanguage = SelectedLanguage;
        LoadXML();
    }

    public void LoadXML()
    {
        string CurrentFileName = string.Empty;
        switch (currentLanguage)
        {
            case LangType.en:
                CurrentFileName = "English";
                break;
            case LangType.ru:
                CurrentFileName = "Russian";
                break;
            case LangType.ge:
                CurrentFileName = "Germany";
                break;
            case LangType.ukr:
                CurrentFileName = "Ukraine";
                break;
        }
        TextAsset asset = (TextAsset)
        Resources.Load("Localizations/" + CurrentFileName,  typeof(TextAsset));

        LanguageXML.LoadXml(asset.text);

        string LanguageControlString = LanguageXML.SelectSingleNode("Settings/meta/language").InnerText;
        // For LangType.ru the node text must be exactly Russian; any other text logs a message and
        // calls Application.Quit.
        if (LanguageControlString != CurrentFileName)
        {
            Debug.Log("Language file is wrong");
            Application.Quit();
        }        
    }

    public string GetLocTest(string GroupName, string ID)
    {
        // GroupName menu and ID start give Settings/group[@id='menu']/string[@id='start'].
        string PathToSring = "Settings/group[@id='" + GroupName + "']/string[@id='" + ID +"']";
        XmlNode TestNode = LanguageXML.SelectSingleNode(PathToSring);
        if (TestNode != null)
        {
            return TestNode.InnerText;
        }
        // Returned in place of throwing when no node matches.
        return "Translation Error";
    }

    public enum LangType
    {
        en,
        ru,
        ge,
        ukr
    }
}

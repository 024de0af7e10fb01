/*
 * Loads UI strings from a JSON resource and serves the table and font for one selected language.
 * The lazy instance getter creates the object and runs LoadLanguage, which parses the file and
 * picks a language from the device's system language, so the first caller already gets a ready
 * table. setLangeuage can switch the language later, and the getters read the stored table, font
 * and name. The JSON is read as a Language array whose first element maps each language name to an
 * array that holds the string table first.
 */
using UnityEngine;
using LitJson;

public class LanguageManager
{
    private string CurrentLanguageName = string.Empty;
    private Font CurrentFont;
    JsonData UIjd;
    JsonData currentUILanguage;

    bool isArabic = false;

    private static LanguageManager _instance;
    public static LanguageManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageManager();

                _instance.LoadLanguage();

            }
            return _instance;
        }
    }

    public void LoadLanguage()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("Language/UI_Language");

        // Every table read indexes UIjd, so this must run before any lookup. A missing resource
        // leaves jsonText null, and reading its text throws.
        UIjd = JsonMapper.ToObject(jsonText.text);
        SetInitializeLanguage();
    }
    public void setLangeuage(string country)
    {

        // The name is stored before the switch. An unlisted value therefore changes
        // GetLanguageName but leaves the previous table and font in place.
        CurrentLanguageName = country;
        switch (country)
        {
            case "English":
                // Russian, both Chinese scripts and Korean load their own fonts. Every other
                // listed language shares the English font.
                currentUILanguage = UIjd["Language"][0]["English"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "Portuguese":
                currentUILanguage = UIjd["Language"][0]["Portuguese"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "French":
                currentUILanguage = UIjd["Language"][0]["French"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "German":
                currentUILanguage = UIjd["Language"][0]["German"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "Spanish":
                currentUILanguage = UIjd["Language"][0]["Spanish"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "Russian":
                currentUILanguage = UIjd["Language"][0]["Russian"][0];
                CurrentFont = Resources.Load("Font/Russian") as Font;
                break;
            case "Italian":
                currentUILanguage = UIjd["Language"][0]["Italian"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            case "ChineseSimplified":
                currentUILanguage = UIjd["Language"][0]["ChineseSimplified"][0];
                CurrentFont = Resources.Load("Font/ChineseSimplified") as Font;


                break;
            case "ChineseTraditional":
                currentUILanguage = UIjd["Language"][0]["ChineseTraditional"][0];
                CurrentFont = Resources.Load("Font/ChineseTraditional") as Font;
                break;
            case "Korean":
                currentUILanguage = UIjd["Language"][0]["Korean"][0];
                CurrentFont = Resources.Load("Font/Korean") as Font;
                break;
            case "Dutch":
                currentUILanguage = UIjd["Language"][0]["Dutch"][0];
                CurrentFont = Resources.Load("Font/English") as Font;
                break;
            default:
                break;
        }
    }
    void SetInitializeLanguage()
    {
        // The cases match Unity's SystemLanguage enum names. Any other value, such as Japanese,
        // falls back to English.
        switch (Application.systemLanguage.ToString())
        {
            case "English":
                setLangeuage("English");
                break;
            case "ChineseSimplified":
                setLangeuage("ChineseSimplified");
                break;
            case "ChineseTraditional":
                setLangeuage("ChineseTraditional");
                break;
            case "Korean":
                setLangeuage("Korean");
                break;
            case "Portuguese":
                setLangeuage("Portuguese");
                break;
            case "French":
                setLangeuage("French");
                break;
            case "German":
                setLangeuage("German");
                break;
            case "Spanish":
                setLangeuage("Spanish");
                break;
            case "Russian":
                setLangeuage("Russian");
                break;
            case "Italian":
                setLangeuage("Italian");
                break;
            case "Dutch":
                setLangeuage("Dutch");
                break;
            default:
                setLangeuage("English");
                break;
        }
    }

    public Font GetFont()
    {
        return CurrentFont;
    }
    public bool GetisArabic()
    {
        return isArabic;
    }
    public JsonData GetUILanguage()
    {


        return currentUILanguage;
    }
    public string GetLanguageName()
    {
        return CurrentLanguageName;

    }
    public JsonData GetEnglishLanguage()
    {

        // Reads the English table directly, whatever the current selection. GetChineseStr and
        // GetEnglishStr below likewise look up one key in a fixed table.
        return UIjd["Language"][0]["English"][0];
    }


    public string GetTargetStr(string keys)
    {
        // Indexes the current table by key and returns the stored JSON value as text.
        return currentUILanguage[keys].ToString();
    }
    public string GetVoiceFolder()
    {
        // Both Chinese variants share one voice folder. Every other language, Korean and Russian
        // included, uses the English one.
        if (CurrentLanguageName == "ChineseSimplified" || CurrentLanguageName == "ChineseTraditional")
        {
            return "Chinese/";

        }

        return "English/";
    }
    public string GetChineseStr(string tempkey)
    {
        return UIjd["Language"][0]["ChineseSimplified"][0][tempkey].ToString();
    }
    public string GetEnglishStr(string tempkey)
    {
        return UIjd["Language"][0]["English"][0][tempkey].ToString();
    }

}

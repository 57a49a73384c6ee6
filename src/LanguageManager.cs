using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;

public class LanguageManager : ScriptableObject
{
    public const string LANGUAGE_INDEX_KEY = "LANGUAGE_INDEX_KEY";
    public const string DEPLOY_INDEX_KEY = "DEPLOY_INDEX_KEY";
    [SerializeField]
    [HideInInspector]
    private int currentLanguage;
    [SerializeField]
    private List<LanguageToFiles> files = new List<LanguageToFiles>();
    private bool initialized;
    private string xmlHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
    private Dictionary<string, string> textDataBase = new Dictionary<string, string>();

    // Setup Singleton instance
    private static LanguageManager _instance = null;
    public static LanguageManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public int CurrentLanguageIndex
    {
        get
        {
            if (PreferencesWrapper.loadBoolPropery("WasLanguageSelected"))
            {
                currentLanguage = PreferencesWrapper.loadIntPropery(LANGUAGE_INDEX_KEY);
                DeployManager.Settings.CurrentDeployIndex = PreferencesWrapper.loadIntPropery(DEPLOY_INDEX_KEY);
            }
            return currentLanguage;
        }
        set
        {
            PreferencesWrapper.savePropery(LANGUAGE_INDEX_KEY, value);
            PreferencesWrapper.savePropery(DEPLOY_INDEX_KEY, DeployManager.Settings.CurrentDeployIndex);
            currentLanguage = value;
        }
    }


    public string[] getLanguages()
    {
        List<string> languages = new List<string>();
        for (int i = 0; i < files.Count; ++i)
        {
            languages.Add(files[i].Language);
        }
        return languages.ToArray();
    }

    public string getValue(string key)
    {
#if UNITY_ANDROID
		key += "_Android";
#endif
        string value;
        textDataBase.TryGetValue(key, out value);
        if (value == null || value == string.Empty)
        {
            value = "not defined";
        }
        return value;
    }

    public void LogElements()
    {
        foreach (KeyValuePair<string, string> item in textDataBase)
        {
            Debug.Log("[" + item.Key + "]: " + item.Value);
        }
    }

    public void changeLanguage(int _language)
    {
        if (files.Count <= _language || _language < 0)
        {
            Debug.Log("Nie zmieni jezyka, ni uja. Jezykow mamy " + files.Count + " a chcemy jezyk " + _language);
            return;
        }
        CurrentLanguageIndex = _language;
        loadResources();


    }

    public bool isInitialized() { return initialized; }

    public UIFont GetFont()
    {
        return files[CurrentLanguageIndex].Font;
    }

    private void Awake()
    {
        _instance = this;
        loadResources();
    }

    private void loadResources()
    {
        currentLanguage = CurrentLanguageIndex;
        initialized = false;
        textDataBase.Clear();
        for (int i = 0; i < files[currentLanguage].FileNames.Count; ++i)
        {
            loadData(files[currentLanguage].FileNames[i]);
        }
        initialized = true;
    }

    private void loadData(string _file)
    {
        TextAsset data = Resources.Load(_file) as TextAsset;
        if (!data)
        {
            Debug.Log("ERROR: File:" + _file + " could not be found!");
            return;
        }
        Debug.Log("Loading file: " + _file);

        int lenght = "</xsd:schema>".Length;
        string text = data.text;
        int xmlIndex = text.IndexOf("</xsd:schema>");
        xmlIndex += lenght;
        string restOfText = text.Substring(xmlIndex);
        restOfText = xmlHeader + restOfText;

        XmlReader reader = XmlReader.Create(new StringReader(restOfText));
        readElements(reader);
        reader.Close();

    }

    private void readElements(XmlReader reader)
    {
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "data")
            {
                readData(reader);
            }
        }
    }

    private void readData(XmlReader reader)
    {
        string key = "ERROR";
        string values = "ERROR";
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name == "name")
                {
                    key = reader.Value;
                }
            }
        }
        reader.MoveToElement();

        if (reader.ReadToDescendant("value"))
        {
            do
            {
                values = reader.ReadString();
            } while (reader.ReadToNextSibling("value"));
        }

        if (values == string.Empty || values.Length == 0)
        {
            Debug.LogWarning("Value for key [" + key + "] is empty!");
        }

#if UNITY_ANDROID
        key = key.Replace("_Desktop", "");
#elif UNITY_STANDALONE_WIN || UNITY_STANDALONE_LINUX
        key = key.Replace("_Android", "");
#endif
        if (textDataBase.ContainsKey(key))
        {
            Debug.LogWarning("Item [" + key + "]: " + values + " already exists!");
        }
        else
        {
            textDataBase.Add(key, values);
        }
    }




}

[System.Serializable]
public class LanguageToFiles
{
    [SerializeField]
    private string language;
    public string Language
    {
        get { return language; }
    }
    [SerializeField]
    public UIFont Font;
    [SerializeField]
    private List<TextAsset> files = new List<TextAsset>();
    public List<string> FileNames
    {
        get
        {
            List<string> names = new List<string>();
            foreach (TextAsset asset in files)
            {
                names.Add(asset.name);
            }
            return names;
        }
    }
}

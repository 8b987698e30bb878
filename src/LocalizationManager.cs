/*
 * Loads a key-to-text table for the device language from a JSON file in Resources and answers
 * lookups from it. LocalizationData and LocalizationItem give the JSON its shape for JsonUtility.
 * Start picks the file, and GetLocalizedValue works only once LoadLocalizedText has built the
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// JsonUtility needs [Serializable] classes with public fields, so the expected JSON is an object
/// with an items array of key and value pairs.
/// </summary>
[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "Localized text not found";

    private void Awake()
    {
        Debug.Log("Awake LocalizationManager");
        instance = this;
        DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        
        DontDestroyOnLoad(this);

        // GetString only writes the string's distinct characters to the console; it changes no
        // state.
        GetString("ラインをクリアするために10を作ろう列は、クリアするために起こっていますブロックを小さくするマジックハットを使用行をクリアするために起こっていますより多くの選択肢を持っているためにブロックを回転させます優秀なこれが最良の優秀な！これが最良の選択であります選択でありますあなたはそれを得ましたベストスコア他のゲームセッティングサウンド振動します一時停止続けますゲームオーバーブロックを小さくするマジックボックスマジックボックスを使用");

        // Japanese devices get localization_jp; every other system language falls back to
        // localization_en.
        if (Application.systemLanguage == SystemLanguage.Japanese)
            LoadLocalizedText("localization_jp");
        else
            LoadLocalizedText("localization_en");

    }

    public void GetString(string value)
    {
        // Distinct keeps the first occurrence of each char in order, so "abca" logs ____abc.
        Debug.Log("____" + new string(value.ToCharArray().Distinct().ToArray()));
    }

    public void LoadLocalizedText(string fileName)
    {
        // A new dictionary replaces any earlier one, so a second call drops the keys loaded
        // before.
        localizedText = new Dictionary<string, string>();
        TextAsset jsonFile = Resources.Load("LocalizationData/" + fileName) as TextAsset;
        if (jsonFile)
        {
            string dataAsJson = jsonFile.text;
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so each key must appear once in the
                // JSON.
                localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }
            Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
        }
        else
        {
            Debug.LogError("Cannot find file!");
        }

        // isReady becomes true even when the file is missing, leaving an empty dictionary in which
        // every lookup misses.
        isReady = true;
    }

    private string LoadResourceTextfile(string path)
    {
        // Resources paths take no extension, so "a.json" becomes SetupData/a.
        string filePath = "SetupData/" + path.Replace(".json", string.Empty);

        TextAsset targetFile = Resources.Load<TextAsset>(filePath);
        return targetFile.text;
    }

    public string GetLocalizedValue(string key)
    {
        // A key that is absent yields missingTextString rather than null.
        string result = missingTextString;
        if (localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }
    public bool GetIsReady()
    {
        return isReady;
    }
}

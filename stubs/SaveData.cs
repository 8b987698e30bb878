// Stand-in for a community save script that engine projects copy in: keyed save files (SaveData).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A keyed save file in the persistent data folder. Values are set by key, read back with
/// GetValue, and reach the disk together when Save is called.
/// </summary>
public class SaveData
{
    public static string extension = ".sav";
    private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public string fileName;
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public SaveData(string name)
    {
        fileName = name;
    }

    public object this[string key]
    {
        set { values[key] = JsonSerializer.Serialize(value, value.GetType(), options); }
    }

    /// <summary>
    /// A key that was never set gives the type's default value.
    /// </summary>
    public T GetValue<T>(string key)
    {
        string json;
        if (values.TryGetValue(key, out json))
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
        return default(T);
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName + extension), JsonSerializer.Serialize(values));
    }

    public static SaveData Load(string path)
    {
        SaveData data = new SaveData(Path.GetFileNameWithoutExtension(path));
        data.values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        return data;
    }
}

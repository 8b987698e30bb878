/*
 * Keeps one cached ProgressData holding a saved GameState for each mode, and moves it to and from
 * progress.gd in the persistent data folder with BinaryFormatter. GetProgressData loads the file
 * on first use. Callers change a slot and then call SaveGame, which rewrites the whole file from
 * the cached object. Loading limits which types may be created, and it falls back to empty slots
 * when the file is missing or cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

[System.Serializable]
public class ProgressData
{
    public static string savePath = Path.Combine(Application.persistentDataPath, "progress.gd");

    private static ProgressData progressData;
    public GameState progressNormal;    // Tiến trình của chế độ normal
    public GameState progressRotate;    // Tiến trình của chế độ rotate

    public ProgressData()
    {
        progressNormal = null;
        progressRotate = null;
    }

    public static ProgressData GetProgressData()
    {
        if (progressData == null)
        {
            progressData = LoadGame();
        }
        return progressData;
    }

    /// <summary>
    /// Writes the cached static instance, so GetProgressData must have been called first for slot
    /// changes to be included.
    /// </summary>
    public static void SaveGame()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream fileStream = File.Create(savePath);

        binaryFormatter.Serialize(fileStream, progressData);

        fileStream.Close();
    }

    public static ProgressData LoadGame()
    {
        ProgressData progressData = null;
        if (File.Exists(savePath))
        {
            FileStream fileStream = File.Open(savePath, FileMode.Open);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new ProgressDataBinder();

            try
            {
                progressData = (ProgressData)binaryFormatter.Deserialize(fileStream);
            }
            catch
            {
                progressData = new ProgressData();
            }
            finally
            {
                fileStream.Close();
            }

        }
        else
        {
            progressData = new ProgressData();
        }

        return progressData;
    }

    // Chỉ cho phép các kiểu dữ liệu của tiến trình khi đọc file lưu
    private sealed class ProgressDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; pass only when their element type does. For example,
        /// List&lt;GameState.BlockState&gt; and List&lt;int&gt; are accepted, while an enum or a
        /// Dictionary is refused.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type == typeof(string))
            {
                return true;
            }
            if (type == typeof(ProgressData) || type == typeof(GameState)
                || type == typeof(GameState.SingleBlockState) || type == typeof(GameState.BlockState))
            {
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsAllowed(type.GetGenericArguments()[0]);
            }
            return false;
        }
    }
}

/*
 * Saves a snapshot of GameStatus to GameData.dk in Unity's persistent data folder and loads it
 * back at startup. SaveData wraps the status in a GameData and writes it with BinaryFormatter.
 * LoadGame reads the file through a binder that limits which types may be created. Start applies
 * any loaded data to the scene's GameStatus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    void Start()
    {
        GameData data = LoadGame();
        // LoadGame returns null when there is no file, and then nothing is applied.
        if (data != null)
        {
            data.LoadData(FindObjectOfType<GameStatus>());
        }
    }

    public static void SaveData(GameStatus status)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        string path = Application.persistentDataPath + "/GameData.dk";
        // FileMode.Create replaces any earlier save.
        FileStream stream = new FileStream(path, FileMode.Create);

        GameData data = new GameData(status);

        formatter.Serialize(stream, data);
        stream.Close();
    }

    public static GameData LoadGame()
    {
        string path = Application.persistentDataPath + "/GameData.dk";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            FileStream stream = new FileStream(path, FileMode.Open);

            // The `as` cast yields null if the file holds some other permitted type.
            GameData data = formatter.Deserialize(stream) as GameData;
            stream.Close();

            return data;
        }
        else
        {
            Debug.LogError("Save file not found in " + path);
            return null;
        }
    }

    // Only lets the save file name the game's own types and simple values
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolvable name comes back as null and is rejected along with disallowed types.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Unexpected type in save file: " + typeName);
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays and Lists are checked by their element type, so int[] and List<string> pass
            // while a Dictionary does not.
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowed(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(GameData).Assembly;
        }
    }
}

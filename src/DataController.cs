/*
 * Moves the Manager singleton's PlayerInformation between memory, JSON text and storage. Serialize
 * writes the JSON to the PlayerPrefs key PlayerData, and Deserialize replaces the in-memory record
 * outright. UploadData gzip-compresses the JSON before handing it to DataSyncAWS, and GetData
 * passes the load callback straight through.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using System;

public class DataController
{
    public static void Serialize()
    {
        string serializedData = JsonWriter.Serialize(Manager.Instance.PlayerInformation);
        PlayerPrefs.SetString("PlayerData", serializedData);
        PlayerPrefs.Save();
    }

    public static void UploadData(Action<bool> callback)
    {
        string serializedData = JsonWriter.Serialize(Manager.Instance.PlayerInformation);
        string gZipText = GZipHelper.CompressText(serializedData);
        Debug.Log(gZipText);

        DataSyncAWS.instance.SaveToDataset(gZipText, callback);
    }

    public static void GetData(Action<bool, string> callback)
    {
        DataSyncAWS.instance.LoadFromDataset(callback);
    }

    public static void Deserialize(string json)
    {
        PlayerData playerData = JsonReader.Deserialize<PlayerData>(json);
        Manager.Instance.PlayerInformation = playerData;
    }

    /// <summary>
    /// Builds the same JSON that Serialize stores, but returns it instead of saving it.
    /// </summary>
    public static string Serialized()
    {
        return JsonWriter.Serialize(Manager.Instance.PlayerInformation);
    }
}

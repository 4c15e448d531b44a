/*
 * Contract for cloud save backends: save a string, int or byte blob under a key, and load
 * asynchronously through a callback.
 */
using System;
using UnityEngine;

public abstract class CloudBehaviour
{
    public abstract void SaveData(string saveKey, string data);
    public abstract void SaveData(string saveKey, int data);
    public abstract void SaveData(string saveKey, byte[] data);

    public abstract void LoadData(string key, Action<string, byte[]> callback);
}

/*
 * Cloud backend that does nothing: saves drop the data, and LoadData never invokes its callback,
 * so callers get no reply.
 */
using System;

internal class DummyCloudBehaviour : CloudBehaviour
{
    public override void LoadData(string key, Action<string, byte[]> callback)
    {
    }

    public override void SaveData(string saveKey, string data)
    {
    }

    public override void SaveData(string saveKey, int data)
    {
    }

    public override void SaveData(string saveKey, byte[] data)
    {
    }
}

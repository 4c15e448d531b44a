/*
 * Stores and fetches byte blobs as Google Play Games snapshots for the Android cloud backend. Each
 * public call first checks the shared AuthenticationManager's connection flag and stops with only
 * an error log when not connected. Saving turns strings and ints into bytes, opens the named
 * snapshot, writes the bytes, attaches a description and played time, then commits. Loading opens
 * the snapshot, reads it, discards it and hands the metadata title and bytes to the caller. Every
 * result arrives asynchronously through nested plugin callbacks.
 */
using System;
using UnityEngine;

using SA.Android.GMS.Games;
using SA.Android.GMS.Common;
using Services.GooglePlayService;
using Patterns.Portable.Singletons;

internal class AndroidCloudBehaviour : CloudBehaviour
{
    public override void SaveData(string saveKey, string data)
    {
        // The bytes come from the runtime's default encoding, so a reader must decode with that
        // same encoding.
        SaveData(saveKey, System.Text.Encoding.Default.GetBytes(data));
    }

    public override void SaveData(string saveKey, int data)
    {
        // BitConverter yields four bytes in the machine's byte order, which BitConverter.ToInt32
        // reverses on the same platform.
        SaveData(saveKey, System.BitConverter.GetBytes(data));
    }

    public override void SaveData(string saveKey, byte[] data)
    {
        // When not connected nothing is written, and the caller learns of it only through the log.
        if (!SingletonMono<AuthenticationManager>.Instance.Behaviour.IsConnected)
        {
            Debug.LogError("[AndroidCloudBehaviour] Try Save. Not connected.");
            return;
        }

        AN_SnapshotsClient client = AN_Games.GetSnapshotsClient();
        client.Open(saveKey, true, SA.Android.GMS.Games.AN_SnapshotsClient.ResolutionPolicy.LastKnownGood, (result) =>
        {
            if (result.IsSucceeded)
            {
                Debug.Log("Writing data! Length " + data.Length);
                var snapshot = result.Data;
                snapshot.WriteBytes(data);

                AN_SnapshotMetadataChange.Builder builder = new AN_SnapshotMetadataChange.Builder();

                string descriptionString = "Modified: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
                builder.SetDescription(descriptionString);
                // Seconds since app start become whole milliseconds, e.g. 12.5 s gives 12500.
                builder.SetPlayedTimeMillis((long)(Time.realtimeSinceStartup * 1000));
                AN_SnapshotMetadataChange metadataChange = builder.Build();

                client.CommitAndClose(snapshot, metadataChange, (commitResult) =>
                {
                    if (commitResult.IsSucceeded)
                    {
                        Debug.Log("[ServerWriter] CommitAndClose Snapshots Succeeded");
                    }
                    else
                    {
                        Debug.LogError("[ServerWriter] CommitAndClose Snapshots Failed: " + commitResult.Error.FullMessage);
                    }

                });
            }
            else
            {
                Debug.LogError("Open Snapshots Failed: " + result.Error.FullMessage);
            }
        });
    }

    public override void LoadData(string key, Action<string, byte[]> callback)
    {
        // When not connected the callback is never invoked, so a caller waiting on it gets no
        // reply.
        if (!SingletonMono<AuthenticationManager>.Instance.Behaviour.IsConnected)
        {
            Debug.LogError("[AndroidCloudBehaviour] Try Load. Not connected.");
            return;
        }

        AN_SnapshotsClient client = AN_Games.GetSnapshotsClient();
        client.Open(key, true, SA.Android.GMS.Games.AN_SnapshotsClient.ResolutionPolicy.LastKnownGood, (result) =>
        {
            if (result.IsSucceeded)
            {
                var snapshot = result.Data;
                var data = snapshot.ReadFully();
                Debug.Log("[AndroidCloudBehaviour] Snapshot Loaded. Data Length: " + data.Length);
                // The title is read before DiscardAndClose releases the snapshot, and the callback
                // receives this metadata title rather than the requested key.
                var title = snapshot.GetMetadata().Title;
                // Discarding closes the snapshot without committing, since a load changes nothing;
                // the caller's callback runs at once and does not wait for the discard.
                client.DiscardAndClose(snapshot, (discardResult) =>
                {
                    if (!discardResult.IsSucceeded)
                    {
                        Debug.LogError("[AndroidCloudBehaviour] DiscardAndClose Snapshots Failed: " + discardResult.Error.FullMessage);
                    }
                });

                if (callback != null)
                    callback(title, data);
            }
            else
            {
                Debug.LogError("[AndroidCloudBehaviour] Open Snapshots Failed: " + result.Error.FullMessage);
            }
        });
    }

    public void OpenIntent(string key, int maxSnapshots)
    {
        if (!SingletonMono<AuthenticationManager>.Instance.Behaviour.IsConnected)
        {
            Debug.LogError("[AndroidCloudBehaviour] Try Load. Not connected.");
            return;
        }

        AN_SnapshotsClient client = AN_Games.GetSnapshotsClient();
        // Shows the snapshot picker with up to maxSnapshots entries; whatever is picked is only
        // logged.
        client.ShowSelectSnapshotIntent("Select snapshot", true, true, maxSnapshots, (result) =>
        {
            Debug.Log("Opened");
        });
    }
}

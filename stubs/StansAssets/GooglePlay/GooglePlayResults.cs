// Stand-in for Android Native's Google Play result and saved-game snapshot types (global namespace).
using System;

/// <summary>
/// Load results built here always fail, Resolve does nothing, and getters without setters read null
/// or zero.
/// </summary>
public class GooglePlayResult
{
    public GooglePlayResult(bool isSucceeded, string message)
    {
        IsSucceeded = isSucceeded;
        Message = message;
    }

    public bool IsSucceeded { get; }
    public string Message { get; }
}

public class GP_SnapshotMeta
{
    public string Title { get; }
    public string Description { get; }
    public long LastModifiedTimestamp { get; }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta { get; }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(string message) : base(false, message) { }

    public GP_Snapshot Snapshot { get; }
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot { get; }
    public GP_Snapshot ConflictingSnapshot { get; }

    public void Resolve(GP_Snapshot snapshot) { }
}

public class GooglePlayerTemplate
{
    public string name { get; }
}

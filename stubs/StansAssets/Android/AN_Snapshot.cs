// Stand-in for Stans Assets Android Native's saved-game snapshot and player types (SA.Android.GMS.Games).
using System;

namespace SA.Android.GMS.Games
{
    public class AN_SnapshotMetadata
    {
        public string Title { get; }
    }

    public class AN_Snapshot
    {
        private readonly AN_SnapshotMetadata _metadata;
        private byte[] _data = Array.Empty<byte>();

        /// <summary>
        /// This is always null here, since nothing sets the field, whereas the real snapshot
        /// returns its metadata.
        /// </summary>
        public AN_SnapshotMetadata GetMetadata() => _metadata;
        public void WriteBytes(byte[] data) => _data = (byte[])data.Clone();
        public byte[] ReadFully() => (byte[])_data.Clone();
    }

    public class AN_SnapshotMetadataChange
    {
        public string Description { get; private set; }

        public class Builder
        {
            private readonly AN_SnapshotMetadataChange _change = new AN_SnapshotMetadataChange();

            public Builder SetDescription(string description) { _change.Description = description; return this; }
            public Builder SetPlayedTimeMillis(long millis) { return this; }
            public AN_SnapshotMetadataChange Build() => _change;
        }
    }

    public class AN_Player
    {
    }
}

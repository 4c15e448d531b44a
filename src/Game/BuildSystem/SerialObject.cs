using Patterns;
using Patterns.Portable.SQLiteDatabase;
using UnityEngine;

namespace Game.BuildSystem
{
    /// <summary>
    /// A saved placed object as a game database row: its instance id (the key), prefab name, and
    /// world position and euler rotation stored as text with three decimals.
    /// </summary>
    public class SerialObject
    {
        public SerialObject()
        {
            ObjectId = string.Empty;
            Position = string.Empty;
            Rotation = string.Empty;
        }

        public SerialObject(int instanceId, string objectName, Vector3 position, Quaternion rotation)
        {
            InstanceId = instanceId;
            ObjectId = objectName;
            Position = position.ToString("F3");
            Rotation = rotation.eulerAngles.ToString("F3");
        }

        public SerialObject(int instanceId, string objectName, GameObject go)
            : this(instanceId, objectName, go.transform.position, go.transform.rotation)
        {
        }

        [PrimaryKey]
        public int InstanceId { get; set; }

        /// <summary>
        /// The prefab name.
        /// </summary>
        public string ObjectId { get; set; }

        public string Position { get; set; }

        public string Rotation { get; set; }

        public Vector3 ParsedPosition => Position.ToVector();

        public Vector3 EulerRotation => Rotation.ToVector();

        public override string ToString()
        {
            return string.Format("[SerialObject] InstanceId {0}, ObjectId {1}, Position {2}", InstanceId, ObjectId, Position);
        }
    }
}

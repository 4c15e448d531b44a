/*
 * Database rows for saved scene instances. The base row is keyed by HandlerId and also holds the
 * scene. The creature row adds its source name, owning group id, health, transform as text,
 * uniform scale and respawn time. The constructors capture these values from live objects, and
 * SetSnapshot writes them back.
 */
using Patterns;
using Patterns.Portable;
using Patterns.Portable.SQLiteDatabase;
using Patterns.SaveSystems;

using System;
using UnityEngine;

namespace Game.SmartAI
{
    public class InstanceSaveData
    {
        /// <summary>
        /// As the primary key, HandlerId means a creature has at most one row, so a later write for
        /// the same creature targets the same row.
        /// </summary>
        [PrimaryKey]
        public int HandlerId { get; set; }
        public string Scene { get; set; }

        public InstanceSaveData() { }

        public InstanceSaveData(ConstantInstanceID constantInstanceId)
        {
            HandlerId = constantInstanceId.HandlerId;
            Scene = constantInstanceId.Scene;
        }

        /// <summary>
        /// Works in the reverse direction of the constructor, copying the stored id and scene onto
        /// the component.
        /// </summary>
        public void SetSnapshot(ConstantInstanceID constantInstanceId)
        {
            constantInstanceId.HandlerId = HandlerId;
            constantInstanceId.Scene = Scene;
        }

        public override string ToString()
        {
            return string.Format("[HandlerId {0} | Scene {1}]", HandlerId, Scene);
        }
    }

    public class SmartAISaveData : InstanceSaveData
    {
        public SmartAISaveData() { }

        public SmartAISaveData(Environment.SmartAI.SmartAI ai) : base(ai.ConstantInstanceId)
        {
            SourceName = ai.SourceName;
            // GroupInstanceId stays 0 for a creature without a group or for a group without an id,
            // so no group load handler selects this row.
            if (ai.GroupPart != null && ai.GroupPart.Group && ai.GroupPart.Group.ConstantInstanceId)
            {
                GroupInstanceId = ai.GroupPart.Group.ConstantInstanceId.HandlerId;
            }
            CurrentHealth = ai.DamageReciever.Health.CurrentValue;
            // Vector3.ToString("F3") yields text like "(1.000, 2.000, 3.000)". Only the x
            // component of the scale is stored, so restored scale is uniform.
            Position = ai.transform.position.ToString("F3");
            Rotation = ai.transform.rotation.eulerAngles.ToString("F3");
            Scale = ai.transform.localScale.x;
        }

        /// <summary>
        /// Set only on death; an empty value means the creature has no pending respawn.
        /// </summary>
        public string RespawnTime { get; set; }

        public string SourceName { get; set; }
        public int GroupInstanceId { get; set; }


        /// <summary>
        /// Vector3.zero is treated as "not parsed yet", so a stored position or rotation of exactly
        /// zero is parsed again on every access.
        /// </summary>
        public Vector3 _positionCached;
        public Vector3 _rotationCached;

        public void SetSnapshot(Environment.SmartAI.SmartAI ai)
        {
            base.SetSnapshot(ai.ConstantInstanceId);
            ai.DamageReciever.Health.CurrentValue = CurrentHealth;
            ai.transform.position = globalPosition;
            ai.transform.rotation = Quaternion.Euler(eulerRotation);
            // A Scale of 0 leaves the creature's current scale unchanged.
            if (Scale > 0)
            {
                ai.transform.localScale = Vector3.one * Scale;
            }
        }

        public float CurrentHealth { get; set; }
        public string Position { get; set; }
        public Vector3 globalPosition
        {
            get
            {
                if (_positionCached == Vector3.zero) { _positionCached = Position.ToVector(); }
                return _positionCached;
            }
        }
        public string Rotation { get; set; }
        public Vector3 eulerRotation
        {
            get
            {
                if (_rotationCached == Vector3.zero) { _rotationCached = Rotation.ToVector(); }
                return _rotationCached;
            }
        }
        public float Scale { get; set; }

        public override string ToString()
        {
            return base.ToString() + string.Format("[GroupInstanceId {0} | SourceName {1} | RespawnTime {2}]",
                GroupInstanceId,
                SourceName,
                RespawnTime
                );
        }
    }
}

/*
 * A serializable connection point that holds a build type, a transform and an offset. The private
 * name mirrors the type as text and is set in the constructor and by the BuildType setter; writing
 * _buildType directly skips that update.
 */
#region

using System;
using UnityEngine;

#endregion

namespace Game.BuildSystem
{
    [Serializable]
    public class ConnectionDot
    {
        public BuildType _buildType;
        private string name;
        public BuildType BuildType
        {
            get => _buildType;
            set
            {
                _buildType = value;
                name = _buildType.ToString();
            }
        }

        public Transform BuildTransform;
        public Vector3 Delta;

        public ConnectionDot()
        {
            name = _buildType.ToString();
        }
    }
}

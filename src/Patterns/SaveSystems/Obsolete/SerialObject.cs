/*
 * Captures a GameObject's world position and rotation, together with a prefab name and an optional
 * extra string, in serializable fields. The nested SerialVector, SerialQuaternion and SerialColor
 * classes copy a Unity struct's components into plain floats and rebuild the struct on request.
 * The public Position and Rotation properties rebuild their struct on every read.
 */
using System;
using UnityEngine;

namespace Patterns.SaveSystems.Obsolete
{

    [Serializable]
    public class SerialObject
    {
        /// <summary>
        /// Returns the prefab name passed to the constructor, not the captured object's name.
        /// </summary>
        public string ObjectName
        {
            get { return _path; }
        }
        public Vector3 Position
        {
            get {       return position.GetPosition();      }
        }
        public Quaternion Rotation
        {
            get { return rotation.GetRotation(); }
        }

        #region Internal

        [SerializeField] private string _path;
        [SerializeField] private string extendedInfo;
        [SerializeField] private SerialVector position;
        [SerializeField] private SerialQuaternion rotation;
        
        /// <summary>
        /// The constructor does not fill this field, so it stays null unless set elsewhere.
        /// </summary>
        public string objectType;
		
		public SerialObject(GameObject obj, string prefabName, string extendedString = null)
		{
            extendedInfo = extendedString;			
			// World-space values are copied at construction, so later movement of the object is
			// not reflected.
			position = new SerialVector(obj.transform.position);
            rotation = new SerialQuaternion(obj.transform.rotation);
            _path = prefabName;
		}
        public string getExtendedInfo()
        {
            return extendedInfo;
        }

        [Serializable]
        public class SerialColor
        {
            [UnityEngine.SerializeField]
            private readonly float R;
            [UnityEngine.SerializeField]
            private readonly float G;
            [UnityEngine.SerializeField]
            private readonly float B;
            [UnityEngine.SerializeField]
            private readonly float A;

            /// <summary>
            /// Copies the four channels; GetColor rebuilds the same color from them.
            /// </summary>
            public SerialColor(Color color)
            {
                R = color.r;
                G = color.g;
                B = color.b;
                A = color.a;
            }

            public Color GetColor()
            {
                return new Color(R, G, B, A);
            }
        }

        [Serializable]
        public class SerialVector
        {
            [SerializeField]
            private float X;
            [SerializeField]
            private float Y;
            [SerializeField]
            private float Z;

            public SerialVector(Vector3 pos)
            {
                X = pos.x;
                Y = pos.y;
                Z = pos.z;
            }

            public Vector3 GetPosition()
            {
                return new Vector3(X, Y, Z);
            }
        }

        [Serializable]
        public class SerialQuaternion
        {
            [SerializeField]
            private float W;
            [SerializeField]
            private float X;
            [SerializeField]
            private float Y;
            [SerializeField]
            private float Z;

            /// <summary>
            /// Components are stored with W first, but GetRotation passes them in Quaternion's x,
            /// y, z, w order, so the round trip returns the original rotation.
            /// </summary>
            public SerialQuaternion(Quaternion qua)
            {
                W = qua.w;
                X = qua.x;
                Y = qua.y;
                Z = qua.z;
            }
            public Quaternion GetRotation()
            {
                return new Quaternion(X, Y, Z, W);
            }
        }
        #endregion

    }
}

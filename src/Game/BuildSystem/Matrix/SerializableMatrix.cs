/*
 * Plain value form of one grid: the grid id plus three parallel jagged arrays holding item ids,
 * rotations and position vectors per cell. It can be built from raw arrays or from a grid of build
 * objects, and turned back into a Matrix through Cast.
 */
#region
using System;
using UnityEngine;
#endregion

namespace Game.BuildSystem.Matrix
{
    [Serializable]
    public struct SerializableMatrix
    {
        public string[][][] itemID;
        public int matrixID;
        public Quaternion[][][] rotation;
        public Vector3[][][] PlaceItemsMatrix;
        
        public SerializableMatrix(int matrixID, string[][][] itemID, Quaternion[][][] rotation, Vector3[][][] PlaceItemsMatrix)
        {
            this.itemID = itemID;
            this.matrixID = matrixID;
            this.rotation = rotation;
            this.PlaceItemsMatrix = PlaceItemsMatrix;
        }
        
        /// <summary>
        /// A grid with no BuildData anywhere in it is treated as empty, and every field is left
        /// null or zero. Otherwise the three arrays are filled through conversion extensions, all
        /// from the same elements.
        /// </summary>
        public SerializableMatrix(BuildObject[][][] elements, int matrixId)
        {
            var b = Find(elements);
            if (b == null)
            {
                Debug.LogWarning("All Element");
                
                this.itemID = null;
                this.matrixID = 0;
                this.rotation = null;
                this.PlaceItemsMatrix = null;
            }
            else
            {
                this.itemID = elements.ToObjectId();
                this.matrixID = matrixId;
                this.rotation = elements.ToRotation();
                this.PlaceItemsMatrix = elements.ToVector3();
            }
        }

        public static Matrix<BuildObject> Cast(SerializableMatrix source)
        {
            return new Matrix<BuildObject>(source);
        }
        
        /// <summary>
        /// Scans the outer, middle and inner arrays in order and returns the first BuildData it
        /// meets, or null when there is none; plain build objects never count.
        /// </summary>
        public static BuildObject Find(BuildObject[][][] elements)
        {
            foreach (var e_0 in elements)
            {
                foreach (var e_1 in e_0)
                {
                    foreach (var e_2 in e_1)
                    {
                        if (e_2 != null)
                            if (e_2 is BuildData)
                                return e_2;
                    }
                }
            }

            return null;
        }

        public override string ToString()
        {
            return $"{typeof(SerializableMatrix).Name},{matrixID},{itemID}";
        }
    }
}

/*
 * Rebuilds a grid of pooled build objects from saved data and keeps it consistent as objects are
 * added. Two load constructors spawn prefabs through SmartPool and write them into the inherited
 * Elements array. The list-based one also restores parent links and hides combine pieces between
 * neighbours in a second pass, which needs every object already placed. ExpandMatrixWithElement
 * grows the array around a root object when a new item would land outside it, then places the item
 * at the root's cell plus the delta. Cells are indexed Elements[x][z][y], and an object taller
 * than one cell fills a stack of cells in y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable.Extensions;
using Systems.Pool;
using Systems.SoundSystem;
using UnityEngine;

namespace Game.BuildSystem.Matrix
{
    [Serializable]
    public class BuildMatrix : Matrix3D<BuildObject>
    {
        public BuildMatrix(int id, Vector3Int size, Quaternion matrixRotation) : base(id, size, matrixRotation)
        {
        }

        /// <summary>
        /// Copies the saved grid cell for cell: the loops walk PlaceItemsMatrix in the same
        /// [x][z][y] order as Elements, and each non-empty itemID entry spawns its own instance at
        /// its saved world position and rotation.
        /// </summary>
        public BuildMatrix(SerializableMatrix sm) : base(sm.matrixID, sm.Size, Quaternion.identity)
        {
            // A zero id is logged and the constructor stops, leaving an empty grid of the saved
            // size.
            if (sm.matrixID == 0)
            {
                Debug.LogException(new Exception("[Matrix] Constructor. 0 matrixID"));
                return;
            }

            for (int i = 0; i < sm.PlaceItemsMatrix.Length; i++)
            {
                for (int j = 0; j < sm.PlaceItemsMatrix[i].Length; j++)
                {
                    for (int k = 0; k < sm.PlaceItemsMatrix[i][j].Length; k++)
                    {
                        if (string.IsNullOrEmpty(sm.itemID[i][j][k])) continue;

                        GameObject prefab = PrefabsManager.Instance.GetPrefab(sm.itemID[i][j][k]);
                        var spawned = SmartPool.Instance.Spawn(prefab, sm.PlaceItemsMatrix[i][j][k], sm.rotation[i][j][k]);
                        IMatrixPart part = spawned.GetComponent<IMatrixPart>();
                        // The as cast yields null when the spawned part is not a BuildObject,
                        // which leaves the cell empty while MatrixId is still set on the part.
                        Elements[i][j][k] = part as BuildObject;
                        part.MatrixId = sm.matrixID;
                    }
                }
            }
        }

        /// <summary>
        /// Loads from a flat list shared by several matrices: only entries whose MatrixId matches
        /// are spawned, and each is written at its ParsedMatrixPosition.
        /// </summary>
        public BuildMatrix(MatrixPivot matrix, List<MatrixData> allData) : base(matrix.MatrixId,
            matrix.MatrixSize, Quaternion.Euler(matrix.EulerRotation))
        {
            if (matrix.MatrixId == 0)
            {
                Debug.LogException(new Exception("[Matrix] Constructor. 0 matrixID"));
                return;
            }

            for (int i = 0; i < allData.Count; i++)
            {
                if (allData[i].MatrixId != matrix.MatrixId) continue;

                // An occupied target cell means two saved entries claim the same position, so the
                // later one is logged and not spawned.
                if (this[allData[i].ParsedMatrixPosition] != null)
                {
                    Debug.LogException(new Exception("[Matrix] Not Distinct ParsedMatrixPosition" + allData[i].ObjectId +
                                                     " " + allData[i].ParsedMatrixPosition));
                }
                else
                {
                    if (string.IsNullOrEmpty(allData[i].ObjectId))
                    {
                        Debug.LogException(new Exception("[Matrix] Null ObjectId"));
                        continue;
                    }

                    var spawned =
                        SmartPool.Instance.Spawn(PrefabsManager.Instance.GetPrefab(allData[i].ObjectId), allData[i].ParsedPosition,
                            Quaternion.Euler(allData[i].EulerRotation));

                    BuildObject spawnedBuild = spawned.GetComponent<BuildObject>();
                    if (spawnedBuild.ConstantInstanceId)
                    {
                        // Restoring the saved InstanceId here lets the second pass below match
                        // this object against other entries' RootInstanceId.
                        spawnedBuild.ConstantInstanceId.HandlerId = allData[i].InstanceId;
                    }

                    spawnedBuild.Place(null, false);
                    // SetElementWithSize writes Size.y cells, so a zero height would write
                    // nothing; this branch still puts the object into its base cell. With Size.y 3
                    // at (2,0,4), the call below fills (2,0,4), (2,1,4) and (2,2,4).
                    if (spawnedBuild.Size.y == 0)
                    {
                        Debug.LogException(new Exception("[Matrix] Cant write to matrix with size 0 " +
                                                         allData[i].ObjectId));
                        this[allData[i].ParsedMatrixPosition] = spawnedBuild;
                    }

                    SetElementWithSize(allData[i].ParsedMatrixPosition, spawnedBuild, spawnedBuild.Size);
                    // This call only sees neighbours spawned earlier in the list, and the pass
                    // below repeats it once every object exists.
                    DeactivateCombinesNearby(spawnedBuild, allData[i].ParsedMatrixPosition);
                    spawnedBuild.MatrixId = matrix.MatrixId;
                }
            }

            // Runs after all entries are spawned, so any root referenced by RootInstanceId is
            // already in the grid. A tall object is visited once per cell it occupies.
            IterateEach((b, v) =>
            {
                if (this[v] != null)
                {
                    if (!this[v].ConstantInstanceId) return;

                    var buildData = allData.FirstOrDefault((md) => md.InstanceId == this[v].ConstantInstanceId.HandlerId);
                    if (buildData == null)
                    {
                        Debug.LogException(new Exception("Null Save Data " + this[v].gameObject.name));
                        return;
                    }
                    // The parent is the object in this grid whose restored HandlerId equals the
                    // saved RootInstanceId; if none matches, Parent is left unchanged.
                    BuildObject root = Elements.FirstOrDefault((x) => x != null && x.ConstantInstanceId && x.ConstantInstanceId.HandlerId == buildData.RootInstanceId);

                    if (root) this[v].Parent = root as BuildData;

                    DeactivateCombinesNearby(this[v], v);
                }
            });
        }

        /// <summary>
        /// Scans the same y layer within two cells in x and z, and hides the combine piece of
        /// buildObject that faces each occupied cell.
        /// </summary>
        public void DeactivateCombinesNearby(BuildObject buildObject, Vector3Int matrixPosition)
        {
            // The filter drops offsets whose x and z differences are equal, which removes the
            // object's own cell and diagonals such as (1,1) or (-2,-2) but keeps (1,-1). The
            // object's own upper cells lie in other layers and are never matched.
            var nearbyObjects =
                NotNullElementsPositions(matrixPosition, new Vector3Int(1, 0, 1) * 2)
                    .Where((x) => (x.value - matrixPosition).x != (x.value - matrixPosition).z)
                    .ToList();
            for (int i = 0; i < nearbyObjects.Count; i++)
            {
                // The offset points from the neighbour to this object and is rotated into the
                // matrix orientation; a neighbour at x+1 gives MatrixRotation * (-1,0,0).
                Vector3 combPos = MatrixRotation * (matrixPosition - nearbyObjects[i].value);
                buildObject.SetActiveCombines(combPos, false);
            }
        }

        /// <summary>
        /// Grows Elements by the absolute delta on each axis when the root's cell plus the delta
        /// falls outside the array, and otherwise leaves it untouched.
        /// </summary>
        void ExpandMatrix(int xDelta, int yDelta, int zDelta, BuildObject rootItem)
        {
            List<Vector3Int> indexes = Elements.FindIndexes(rootItem);
            if (indexes.Count == 0)
            {
                Debug.Log("Element not Found " + rootItem);
                return;
            }

            Vector3Int rootIndex = indexes[0];

            int finalX = rootIndex.x + xDelta;
            int finalZ = rootIndex.z + zDelta;
            int finalY = rootIndex.y + yDelta;

            if (Elements.CheckOutOfRange(finalX, finalY, finalZ))
            {
                int xSize = Elements.Length + Mathf.Abs(xDelta);
                int zSize = Elements[0].Length + Mathf.Abs(zDelta);
                int ySize = Elements[0][0].Length + Mathf.Abs(yDelta);

                var resized = Resize(new Vector3Int(xSize, ySize, zSize));

                // A negative delta adds space before index 0, so existing content shifts by its
                // size; with xDelta -2, old column 0 moves to 2 and the root's index rises by 2.
                // Positive deltas append at the end with no shift.
                int xIndent = 0;
                if (xDelta < 0) xIndent = xDelta * Math.Sign(xDelta);
                int zIndent = 0;
                if (zDelta < 0) zIndent = zDelta * Math.Sign(zDelta);
                int yIndent = 0;
                if (yDelta < 0) yIndent = yDelta * Math.Sign(yDelta);

                for (int i = 0; i < Elements.Length; i++)
                {
                    for (int j = 0; j < Elements[i].Length; j++)
                    {
                        for (int k = 0; k < Elements[i][j].Length; k++)
                        {
                            // Here j runs over z and k over y, matching the [x][z][y] layout that
                            // Resize produced.
                            resized[i + xIndent][j + zIndent][k + yIndent] = Elements[i][j][k];
                        }
                    }
                }


                Elements = resized;
            }
        }

        /// <summary>
        /// Places newItem at the root's cell plus the delta, growing the grid first if needed; an
        /// all-zero delta throws.
        /// </summary>
        public void ExpandMatrixWithElement(int xDelta, int yDelta, int zDelta, BuildObject newItem, BuildObject rootItem)
        {
            if (zDelta == 0 && xDelta == 0 && yDelta == 0) throw new Exception("No delta");

            Debug.Log("[MatrixManager] Expand Delta: " + xDelta + "," + yDelta + "," + zDelta);

            Vector3 size = Vector3.zero;
            BuildObject buildObject = newItem;
            if (buildObject)
            {
                size = buildObject.Size;
            }

            // Height beyond one cell is added to the y growth so a tall item fits: Size.y 3 with
            // yDelta 1 gives ExpandMatrix a yDelta of 3.
            ExpandMatrix(xDelta, yDelta + (int) Mathf.Clamp(size.y - 1, 0, size.y - 1), zDelta, rootItem);


            // The root is searched again because a negative delta shifted its index during
            // expansion.
            var list = Elements.FindIndexes(rootItem);

            if (list.Count == 0)
            {
                Debug.LogException(new Exception("[Matrix] Cant Find Root! MatrixId : " + Id + "New Object: " +
                                                 newItem + " Root Object: " + rootItem.gameObject.name));
                return;
            }

            Vector3 rootItemIndex = list[0];

            int finalX = (int) rootItemIndex.x + xDelta;
            int finalY = (int) rootItemIndex.y + yDelta;
            int finalZ = (int) rootItemIndex.z + zDelta;
            Debug.Log($"finalX _ {finalX}; finalY _ {finalY}; finalZ _ {finalZ}");
            // After expansion the target must lie within the upper bounds, otherwise the method
            // throws with the deltas and final indices.
            if (Elements.Length <= finalX || Elements[finalX].Length <= finalZ ||
                Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)].Length <= finalY)
            {
                throw new Exception($"OutOfRange. Expand exception DeltaXYZ : ({xDelta},{yDelta},{zDelta}) FinalXYZ : ({finalX},{finalY},{finalZ})");
            }

            // An occupied target is not overwritten: the grid is printed for inspection and
            // nothing is placed.
            if (Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)][Mathf.Abs(finalY)] != null)
            {
                MatrixManager.Instance.PrintMatrix(this);
                Debug.Log($"Final Pos [{Mathf.Abs(finalX)} {Mathf.Abs(finalY)} {Mathf.Abs(finalZ)}]");
                return;
            }

            SetElement(new Vector3Int(finalX, finalY, finalZ), buildObject);
        }

        /// <summary>
        /// Writes build into its base cell and the Size.y - 1 cells above it.
        /// </summary>
        public void SetElement(Vector3Int matrixPosition, BuildObject build)
        {
            SetElementWithSize(matrixPosition, build, build.Size);        
        } 
    }
}

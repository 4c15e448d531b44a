/*
 * A generic 3D grid of pieces stored as jagged arrays indexed [x][z][y], with height innermost.
 * Constructors build it from one seed piece or from saved data, spawning each saved piece from the
 * pool and stamping it with the matrix id. ExpandMatrixWithElement grows the grid around a root
 * piece, finds the root again and writes the new piece at an offset from it, across Size.y stacked
 * cells. One piece may fill several cells, so removal and replacement act on every cell holding
 * it.
 */
#region

using System;
using System.Linq;
using Game.DataBase;
using GALMEZA.Plugins.Splunk;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

#endregion

namespace Game.BuildSystem.Matrix
{
    /// <summary>
    /// Base building module. Creates matrix from build objects
    /// </summary>
    [Serializable]
    public class Matrix<T> where T : Component, IMatrixPart
    {
        #region membersVariables

        /// <summary>
        /// Pieces carry this value as their MatrixId; pieces outside any grid use 0.
        /// </summary>
        public int Id;

        public T[][][] Elements;

        public Quaternion MatrixRotation;

        #endregion


        #region constructors

        public Matrix()
        {
            Elements = CreateMatrix(1, 1, 1);
        }

        /// <summary>
        /// Creates a one-cell grid holding the seed piece.
        /// </summary>
        public Matrix(int id, T item, Quaternion matrixRotation)
        {
            Id = id;
            Elements = CreateMatrix(1, 1, 1);
            Elements = FillMatrixWithElement(item, Elements);
            MatrixRotation = matrixRotation;
        }

        public Matrix(SerializableMatrix sm)
        {
            Debug.Log("[Matrix] -> Creating new. matrixID: " + sm.matrixID);
            // With a matrixID of 0 the constructor returns early, leaving Elements null and Id 0.
            if (sm.matrixID == 0)
            {
                return;
            }
            Id = sm.matrixID;
            // The dimensions are read from index 0 at each level, so the saved arrays are treated
            // as rectangular.
            Elements = CreateMatrix(sm.PlaceItemsMatrix.Length, sm.PlaceItemsMatrix[0].Length,
                sm.PlaceItemsMatrix[0][0].Length);
            for (var xx = 0; xx < sm.PlaceItemsMatrix.Length; xx++)
            {
                for (var zz = 0; zz < sm.PlaceItemsMatrix[xx].Length; zz++)
                {
                    for (var yy = 0; yy < sm.PlaceItemsMatrix[xx][zz].Length; yy++)
                    {
                        if (string.IsNullOrEmpty(sm.itemID[xx][zz][yy]))
                        {
                            continue;
                        }
                        var go = AutoMonoSingleton<SmartPool>.Instance.Spawn(
                            SingletonMono<PrefabsManager>.Instance.GetPrefab(sm.itemID[xx][zz][yy]),
                            sm.PlaceItemsMatrix[xx][zz][yy],
                            sm.rotation[xx][zz][yy]);
                        var component = go.GetComponent<IMatrixPart>();
                        Elements[xx][zz][yy] = component as T;
                        component.MatrixId = sm.matrixID;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a saved grid: the pivot gives its size and rotation, each row one piece, spawned
        /// from its prefab at its saved place in the cell its MatrixPosition names.
        /// </summary>
        public Matrix(MatrixPivot pivot, MatrixData[] data, int id)
        {
            Id = id;
            MatrixRotation = Quaternion.Euler(pivot.EulerRotation);
            var size = pivot.MatrixSize;
            // Each dimension is rounded and raised to at least 1. For example, size (2.4, 0, 3.6)
            // gives x 2, z 4 and y 1.
            Elements = CreateMatrix(Mathf.Max(1, Mathf.RoundToInt(size.x)), Mathf.Max(1, Mathf.RoundToInt(size.z)),
                Mathf.Max(1, Mathf.RoundToInt(size.y)));
            foreach (var row in data)
            {
                var cell = row.ParsedMatrixPosition;
                int x = Mathf.RoundToInt(cell.x), y = Mathf.RoundToInt(cell.y), z = Mathf.RoundToInt(cell.z);
                // The saved cell is rounded per axis and written at [x][z][y]. Rows whose cell
                // falls outside the grid are logged and skipped.
                if (Elements.CheckOutOfRange(x, y, z))
                {
                    Debug.LogError("[Matrix] -> Cell out of range: " + row);
                    continue;
                }
                var go = AutoMonoSingleton<SmartPool>.Instance.Spawn(
                    SingletonMono<PrefabsManager>.Instance.GetPrefab(row.ObjectId),
                    row.ParsedPosition,
                    Quaternion.Euler(row.EulerRotation));
                var component = go.GetComponent<IMatrixPart>();
                Elements[x][z][y] = component as T;
                component.MatrixId = id;
                // Placed again as BuildSaveModule.LoadLocation places a free piece: under its saved id, not
                // written a second time.
                var build = component as BuildObject;
                if (build != null)
                {
                    build.ConstantInstanceId.HandlerId = row.InstanceId;
                    build.Place(build.ConstantInstanceId, false);
                }
            }
        }

        #endregion

        public Vector3 Size
        {
            get
            {
                if (Elements != null)
                {
                    // Reports lengths as (x, y, z) taken from the first row and column: x =
                    // Elements.Length, y = Elements[0][0].Length, z = Elements[0].Length.
                    return new Vector3(Elements.Length, Elements[0][0].Length, Elements[0].Length);
                }

                return Vector3.zero;
            }
        }

        #region Static_Methods

        /// <summary>
        /// Parameters are in nesting order (x, z, y). Every inner array gets the same length, so
        /// the result is rectangular.
        /// </summary>
        public T[][][] CreateMatrix(int newX, int newZ, int newY)
        {
            var mas = new T[newX][][];
            for (var i = 0; i < mas.Length; i++)
            {
                mas[i] = new T[newZ][];
                for (int j = 0; j < mas[i].Length; j++)
                {
                    mas[i][j] = new T[newY];
                }
            }

            return mas;
        }

        public static T[][][] FillMatrixWithElement(T element, T[][][] matrix)
        {
            for (var i = 0; i < matrix.Length; i++)
            {
                for (var j = 0; j < matrix[i].Length; j++)
                {
                    for (var k = 0; k < matrix[i][j].Length; k++)
                    {
                        matrix[i][j][k] = element;
                    }
                }
            }

            return matrix;
        }

        /// <summary>
        /// The grid grows only when the root's index plus the deltas lands outside it. When it
        /// grows, every axis with a nonzero delta grows by that delta's absolute value, and on a
        /// negative delta the old contents shift up so the new room is at the low end. For example,
        /// with width 3 in x, the root at x 0 and xDelta -1, the target -1 is out of range; the new
        /// width is 4, old cells move to x 1..3 and x 0 is free.
        /// </summary>
        public void ExpandMatrix(int xDelta, int yDelta, int zDelta, T rootItem)
        {
            var indexList = Elements.FindIndexes(rootItem);
            if (indexList.Count == 0)
            {
                Debug.Log("Element not Found " + rootItem);
                return;
            }

            // Only the first index FindIndexes returns for the root is used.
            var indexes = indexList[0];
            var x = (int) indexes.x + xDelta;
            var z = (int) indexes.z + zDelta;
            var y = (int) indexes.y + yDelta;

            if (Elements.CheckOutOfRange(x, y, z))
            {
                var lenthX = Elements.Length + Mathf.Abs(xDelta);
                var lengthZ = Elements[0].Length + Mathf.Abs(zDelta);
                var lengthY = Elements[0][0].Length + Mathf.Abs(yDelta);
                
                var newMatrix = CreateMatrix(lenthX, lengthZ, lengthY);

                var _xDelta = 0;
                if (xDelta < 0)
                {
                    // delta * Sign(delta) is the absolute value, for example -2 * -1 = 2.
                    _xDelta = xDelta * Math.Sign(xDelta);
                }

                var _zDelta = 0;
                if (zDelta < 0)
                {
                    _zDelta = zDelta * Math.Sign(zDelta);
                }

                var _yDelta = 0;
                if (yDelta < 0)
                {
                    _yDelta = yDelta * Math.Sign(yDelta);
                }

                for (var xx = 0; xx < Elements.Length; xx++)
                {
                    for (var zz = 0; zz < Elements[xx].Length; zz++)
                    {
                        for (var yy = 0; yy < Elements[xx][zz].Length; yy++)
                        {
                            newMatrix[xx + _xDelta][zz + _zDelta][yy + _yDelta] = Elements[xx][zz][yy];
                        }
                    }
                }

                Elements = newMatrix;
            }
        }

        /// <summary>
        /// Bounds are read from index 0 at each level, matching the rectangular shape CreateMatrix
        /// builds. Arguments come in x, y, z order, while the array is indexed [x][z][y].
        /// </summary>
        public static bool CheckOutOfRange(int x, int y, int z, T[][][] mas)
        {
            if (x < 0 || z < 0 || y < 0)
            {
                return true;
            }

            if (mas.Length - 1 < x)
            {
                return true;
            }

            if (mas[0].Length - 1 < z)
            {
                return true;
            }

            if (mas[0][0].Length - 1 < y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ExpandMatrix runs first so the target cell exists. The root is then looked up again,
        /// because a negative delta shifts its indices. Vertical growth adds Size.y - 1 so a tall
        /// piece fits above its base; for example, Size.y 3 and yDelta 1 ask for 3 extra rows if
        /// the target is out of range.
        /// </summary>
        public void ExpandMatrixWithElement(int xDelta, int yDelta, int zDelta, T newItem, T rootItem)
        {
            if (zDelta == 0 && xDelta == 0 && yDelta == 0)
            {
                throw new Exception("No delta");
            }

            Debug.Log("[MatrixManager] Expand Delta: " + xDelta + "," + yDelta + "," + zDelta);

            var size = Vector3.zero;
            var build = newItem as BuildObject;
            if (build)
            {
                size = build.Size;
            }

            ExpandMatrix(xDelta, yDelta + (int) Mathf.Clamp(size.y - 1, 0, size.y - 1), zDelta, rootItem);

            var indexList = Elements.FindIndexes(rootItem);
            if (indexList.Count == 0)
            {
                SingletonMono<SplunkController>.Instance.LogException("[Matrix] Cant Find Root",
                    "New Object: " + newItem + " Root Object: " + rootItem.gameObject.name);
                return;
            }

            var indexes = indexList.FirstOrDefault();
            var finalX = (int) indexes.x + xDelta;
            var finalY = (int) indexes.y + yDelta;
            var finalZ = (int) indexes.z + zDelta;

            Debug.Log(string.Format("finalX _ {0}; finalY _ {1}; finalZ _ {2}", finalX, finalY, finalZ));

            // An occupied target cell is logged, the grid is printed, and nothing is written.
            if (Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)][Mathf.Abs(finalY)] != null)
            {
                MatrixManager.Instance.PrintMatrix(this);
                Debug.Log(string.Format("Final Pos [{0} {1} {2}]", Mathf.Abs(finalX), Mathf.Abs(finalY),
                    Mathf.Abs(finalZ)));
                SingletonMono<SplunkController>.Instance.LogException("[Matrix] Try to change existing",
                    string.Format("Final Pos [{0} {1} {2}]", Mathf.Abs(finalX), Mathf.Abs(finalY), Mathf.Abs(finalZ)));
                return;
            }

            SetElement(new Vector3(finalX, finalY, finalZ), build);
        }

        /// <summary>
        /// Writes the same piece into Size.y cells stacked upward from matrixPosition. A cell
        /// outside the grid is logged and skipped while the others are still written. For example,
        /// Size.y 2 at (1,0,2) fills [1][2][0] and [1][2][1].
        /// </summary>
        public void SetElement(Vector3 matrixPosition, BuildObject build)
        {
            Debug.Log($"[Matrix] SetElement " + matrixPosition);

            for (int i = 0; i < build.Size.y; i++)
            {
                if (!Elements.CheckOutOfRange((int) matrixPosition.x, (int) matrixPosition.y + i,
                    (int) matrixPosition.z))
                {
                    Elements[(int) matrixPosition.x][(int) matrixPosition.z][(int) matrixPosition.y + i] =
                        build as T;
                }
                else
                {
                    Debug.LogError("[Matrix] Out Of Range! | Matrix Size:" + Size + " | Incert Position:" +
                                   matrixPosition + i);
                    SingletonMono<SplunkController>.Instance.LogException(
                        $"[Out Of Range] Insert ({matrixPosition.x},{matrixPosition.z},{matrixPosition.y}), i: {i}; )",
                        string.Empty);
                }
            }
        }

        /// <summary>
        /// Clears every cell that holds the element, because a tall piece occupies several cells.
        /// </summary>
        public void RemoveElement(T element)
        {
            ReplaceElement(element, default(T));
        }

        public void ReplaceElement(T element, T replace)
        {
            var indexList = Elements.FindIndexes(element);
            for (var i = 0; i < indexList.Count; i++)
            {
                Elements[(int) indexList[i].x][(int) indexList[i].z][(int) indexList[i].y] = replace;
            }
        }

        /// <summary>
        /// Debug dump: logs one line per x slice, listing each cell's world position or NULL.
        /// </summary>
        public void OutPut(T[][][] matrix)
        {
            for (var i = 0; i < matrix.Length; i++)
            {
                var message = i.ToString();
                for (var j = 0; j < matrix[i].Length; j++)
                {
                    for (var k = 0; k < matrix[i][j].Length; k++)
                    {
                        message += "\t\t" + (matrix.GetElement(i, j, k) != null
                                       ? matrix[i][j][k].transform.position.ToString()
                                       : "NULL");
                    }
                }

                Debug.Log(message);
            }
        }

        public override string ToString()
        {
            // Elements.Length here is only the x length, not the number of cells.
            return string.Format("Id: {0} , Elements.Count: {1} ", Id, Elements.Length);
        }

        #endregion
    }
}

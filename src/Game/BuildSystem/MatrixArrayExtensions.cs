using System.Collections.Generic;
using UnityEngine;

namespace Game.BuildSystem
{
    /// <summary>
    /// Helpers for the structure grids, jagged arrays stored as [x][z][y]. Positions given as
    /// vectors are (x, y, z) and are mapped to that storage order; the int overload of GetElement
    /// takes the storage indices as they are. Reads outside the grid give the default value.
    /// </summary>
    public static class MatrixArrayExtensions
    {
        public static bool CheckOutOfRange<T>(this T[][][] matrix, int x, int y, int z)
        {
            return matrix == null || x < 0 || y < 0 || z < 0 || x >= matrix.Length || z >= matrix[x].Length ||
                   y >= matrix[x][z].Length;
        }

        /// <summary>
        /// Element at storage indices [a][b][c], or default when outside the grid.
        /// </summary>
        public static T GetElement<T>(this T[][][] matrix, int a, int b, int c)
        {
            if (matrix == null || a < 0 || b < 0 || c < 0 || a >= matrix.Length || b >= matrix[a].Length ||
                c >= matrix[a][b].Length)
            {
                return default(T);
            }
            return matrix[a][b][c];
        }

        public static T GetElement<T>(this T[][][] matrix, Vector3 position)
        {
            int x = Mathf.RoundToInt(position.x);
            int y = Mathf.RoundToInt(position.y);
            int z = Mathf.RoundToInt(position.z);
            return matrix.GetElement(x, z, y);
        }

        public static bool SetElement<T>(this T[][][] matrix, T element, Vector3 position)
        {
            int x = Mathf.RoundToInt(position.x);
            int y = Mathf.RoundToInt(position.y);
            int z = Mathf.RoundToInt(position.z);
            if (matrix.CheckOutOfRange(x, y, z))
            {
                return false;
            }
            matrix[x][z][y] = element;
            return true;
        }

        /// <summary>
        /// Every cell holding the element, as (x, y, z) positions in storage order.
        /// </summary>
        public static List<Vector3Int> FindIndexes<T>(this T[][][] matrix, T element)
        {
            var result = new List<Vector3Int>();
            if (matrix == null || element == null)
            {
                return result;
            }
            var comparer = EqualityComparer<T>.Default;
            for (int x = 0; x < matrix.Length; x++)
            {
                for (int z = 0; z < matrix[x].Length; z++)
                {
                    for (int y = 0; y < matrix[x][z].Length; y++)
                    {
                        if (comparer.Equals(matrix[x][z][y], element))
                        {
                            result.Add(new Vector3Int(x, y, z));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The first cell holding the element, or (-1, -1, -1) when it is not in the grid.
        /// </summary>
        public static Vector3Int FindIndex<T>(this T[][][] matrix, T element)
        {
            var indexes = matrix.FindIndexes(element);
            return indexes.Count > 0 ? indexes[0] : new Vector3Int(-1, -1, -1);
        }

        /// <summary>
        /// The cells from start over size cells on each axis (at least one), skipping those
        /// outside the grid; empty cells give default entries.
        /// </summary>
        public static IEnumerable<T> GetElements<T>(this T[][][] matrix, Vector3 start, Vector3 size)
        {
            int sx = Mathf.Max(1, Mathf.RoundToInt(size.x));
            int sy = Mathf.Max(1, Mathf.RoundToInt(size.y));
            int sz = Mathf.Max(1, Mathf.RoundToInt(size.z));
            int x0 = Mathf.RoundToInt(start.x);
            int y0 = Mathf.RoundToInt(start.y);
            int z0 = Mathf.RoundToInt(start.z);
            for (int x = x0; x < x0 + sx; x++)
            {
                for (int z = z0; z < z0 + sz; z++)
                {
                    for (int y = y0; y < y0 + sy; y++)
                    {
                        if (!matrix.CheckOutOfRange(x, y, z))
                        {
                            yield return matrix[x][z][y];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each axis rounded to the nearest multiple of step.
        /// </summary>
        public static Vector3 Round(this Vector3 value, float step)
        {
            if (step <= 0)
            {
                return value;
            }
            return new Vector3(Mathf.Round(value.x / step) * step, Mathf.Round(value.y / step) * step,
                Mathf.Round(value.z / step) * step);
        }
    }
}

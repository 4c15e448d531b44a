/*
 * Helpers for build pieces. Three converters turn a jagged [x][z][y] array of BuildObject into
 * arrays of the same shape holding world positions, names cut at the first '(', and rotations.
 * Because the shape is kept, index [x][z][y] in any output refers to the same cell as in the
 * input. Three box queries scan the cells of a Matrix<BuildObject> around a centre cell to count
 * the pieces there or collect them. All three queries use the same bounds arithmetic and read
 * cells through GetElement.
 */
#region

using System.Collections.Generic;
using Game.BuildSystem.Matrix;
using Patterns.Portable.Extensions;
using Systems.SoundSystem;
using UnityEngine;

#endregion

namespace Game.BuildSystem
{
    public static class BuildExtensions
    {
        /// <summary>
        /// Each output level is allocated with the input's own length at that level, so ragged
        /// inputs keep their shape.
        /// </summary>
        public static Vector3[][][] ToVector3(this BuildObject[][][] placeItems)
        {
            var resultVector = new Vector3[placeItems.Length][][];

            for (var x = 0; x < placeItems.Length; x++)
            {
                resultVector[x] = new Vector3[placeItems[x].Length][];

                for (var z = 0; z < placeItems[x].Length; z++)
                {
                    resultVector[x][z] = new Vector3[placeItems[x][z].Length];

                    for (var y = 0; y < placeItems[x][z].Length; y++)
                    {
                        if (placeItems[x][z][y] != null)
                        {
                            resultVector[x][z][y] = placeItems[x][z][y].transform.position;
                        }
                        else
                        {
                            // An empty cell becomes Vector3.zero, so a zero here does not show
                            // whether the cell is filled; the empty string from ToObjectId marks
                            // an empty cell.
                            resultVector[x][z][y] = Vector3.zero;
                        }
                    }
                }
            }

            return resultVector;
        }

        public static string[][][] ToObjectId(this BuildObject[][][] elements)
        {
            var result = new string[elements.Length][][];
            for (var i = 0; i < elements.Length; i++)
            {
                result[i] = new string[elements[i].Length][];
                for (var j = 0; j < elements[i].Length; j++)
                {
                    result[i][j] = new string[elements[i][j].Length];
                    for (var k = 0; k < elements[i][j].Length; k++)
                    {
                        if (elements[i][j][k] != null)
                        {
                            // The name is cut at the first '(', so a spawned copy named
                            // "Wall(Clone)" gives "Wall", and "Wall (1)" gives "Wall " with a
                            // trailing space. A name without '(' is kept whole.
                            result[i][j][k] = elements[i][j][k].gameObject.name.Split('(')[0];
                        }
                        else
                        {
                            // An empty string marks an empty cell; Matrix(SerializableMatrix)
                            // skips entries where the id is null or empty.
                            result[i][j][k] = string.Empty;
                        }
                    }
                }
            }

            return result;
        }

        public static Quaternion[][][] ToRotation(this BuildObject[][][] elements)
        {
            var result = new Quaternion[elements.Length][][];
            for (var i = 0; i < elements.Length; i++)
            {
                result[i] = new Quaternion[elements[i].Length][];
                for (var j = 0; j < elements[i].Length; j++)
                {
                    result[i][j] = new Quaternion[elements[i][j].Length];
                    for (var k = 0; k < elements[i][j].Length; k++)
                    {
                        if (elements[i][j][k] != null)
                        {
                            result[i][j][k] = elements[i][j][k].transform.rotation;
                        }
                        else
                        {
                            // default(Quaternion) is all zeros, not the identity rotation.
                            result[i][j][k] = default;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The box covers (int)(position - size) through (int)(position + size) on each axis, with
        /// both ends included after truncation. For example, position (3,0,3) and size (1,0,1) give
        /// x 2..4, z 2..4 and y 0..0, which is nine cells.
        /// </summary>
        public static int NotNullCount(this Matrix<BuildObject> matrix, Vector3 position, Vector3 size)
        {
            var notNullCount = 0;

            for (var xx = (int) (position.x - size.x); xx < (int) (position.x + size.x) + 1; xx++)
            {
                for (var zz = (int) (position.z - size.z); zz < (int) (position.z + size.z) + 1; zz++)
                {
                    for (var yy = (int) (position.y - size.y); yy < (int) (position.y + size.y) + 1; yy++)
                    {
                        // Indices are passed in x, z, y order, the order in which the Elements
                        // arrays are nested.
                        if (matrix.Elements.GetElement(xx, zz, yy) != null)
                        {
                            notNullCount++;
                        }
                    }
                }
            }

            return notNullCount;
        }

        /// <summary>
        /// This scans the same box as NotNullCount but keeps only cells whose piece is a T. The
        /// `is` test is false for null, so empty cells drop out.
        /// </summary>
        public static List<T> NotNullElements<T>(this Matrix<BuildObject> matrix, Vector3 position, Vector3 size)
            where T : class
        {
            var elements = new List<T>();

            for (var xx = (int) (position.x - size.x); xx < (int) (position.x + size.x) + 1; xx++)
            {
                for (var zz = (int) (position.z - size.z); zz < (int) (position.z + size.z) + 1; zz++)
                {
                    for (var yy = (int) (position.y - size.y); yy < (int) (position.y + size.y) + 1; yy++)
                    {
                        var element = matrix.Elements.GetElement(xx, zz, yy);
                        if (element is T)
                        {
                            elements.Add(element as T);
                        }
                    }
                }
            }

            return elements;
        }

        public static List<Pair<T, Vector3>> NotNullElementsPositions<T>(this Matrix<BuildObject> matrix,
            Vector3 position, Vector3 size) where T : class
        {
            var elements = new List<Pair<T, Vector3>>();

            for (var xx = (int) (position.x - size.x); xx < (int) (position.x + size.x) + 1; xx++)
            {
                for (var zz = (int) (position.z - size.z); zz < (int) (position.z + size.z) + 1; zz++)
                {
                    for (var yy = (int) (position.y - size.y); yy < (int) (position.y + size.y) + 1; yy++)
                    {
                        var element = matrix.Elements.GetElement(xx, zz, yy);
                        if (element is T)
                        {
                            // The stored vector is the cell index as (x, y, z), reordered from the
                            // loop's x, z, y, so value.y is the height index.
                            elements.Add(new Pair<T, Vector3>()
                            {
                                key = element as T,
                                value = new Vector3(xx, yy, zz)
                            });
                        }
                    }
                }
            }

            return elements;
        }
    }
}

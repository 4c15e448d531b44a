/*
 * A generic three-dimensional grid stored as jagged arrays indexed [x][z][y], behind a Vector3Int
 * (x, y, z) interface that swaps the last two axes on every access. Bounds-checked reads return
 * null outside the grid, and writes log an exception instead of throwing, so callers can probe
 * neighbourhoods near the edges. One object may fill several cells, and lookups by element touch
 * every cell that holds it.
 */
using System;
using System.Collections.Generic;
using Patterns.Portable.Extensions;
using Systems.SoundSystem;
using UnityEngine;

namespace Game.BuildSystem.Matrix
{
    public class Matrix3D<T> where T : class
    {
        public int Id;
        /// <summary>
        /// Reports (x, y, z) from the [x][z][y] arrays, so a grid built with size (4,2,3) reports
        /// (4,2,3).
        /// </summary>
        public Vector3Int Size
        {
            get
            {
                if (Elements != null)
                    return new Vector3Int(Elements.Length, Elements[0][0].Length, Elements[0].Length);
                return Vector3Int.zero;
            }
        }
        
        public Quaternion MatrixRotation;
        //x length; //z width That sounds bad, but thats the most logical one
        // y height
        public T[][][] Elements;
    
        public Matrix3D(int id, Vector3Int size, Quaternion matrixRotation)
        {
            Id = id; 
            Elements = Resize(size);
            MatrixRotation = matrixRotation;
        }
        /// <summary>
        /// Allocates an empty array of the given size and returns it without copying contents or
        /// assigning Elements; callers copy and swap it in themselves.
        /// </summary>
        public T[][][] Resize(Vector3Int size)
        {
            T[][][] newArray = new T[size.x][][];

            for (int i = 0; i < newArray.Length; i++)
            {
                newArray[i] = new T[size.z][];
                for (int j = 0; j < newArray[i].Length; j++)
                {
                    newArray[i][j] = new T[size.y];
                }
            }

            return newArray;
        }
        public T this[Vector3Int position]
        {
            get { return GetElement(position); }
            set { SetElement(position, value); }
        }

        T GetElement(Vector3Int matrixPosition)
        {
            if (!Elements.CheckOutOfRange(matrixPosition.x, matrixPosition.y, matrixPosition.z))
            {
                return Elements[matrixPosition.x][matrixPosition.z][matrixPosition.y];
            }

            return null;
        }

        void SetElement(Vector3Int matrixPosition, T obj)
        {
            if (!Elements.CheckOutOfRange(matrixPosition.x, matrixPosition.y, matrixPosition.z))
            {
                Elements[matrixPosition.x][matrixPosition.z][matrixPosition.y] = obj;
            }
            else Debug.LogException(new Exception("[Matrix] Out Of Range! Insert Position:" + matrixPosition));
        }

        public void RemoveElement(T element)
        {
            ReplaceElement(element, null);
        }

        /// <summary>
        /// Every cell holding element is overwritten, so a tall object is cleared from its whole
        /// stack at once.
        /// </summary>
        public void ReplaceElement(T element, T replace)
        {
            List<Vector3Int> indexes = Elements.FindIndexes(element);
            foreach (var index in indexes)
            {
                this[index] = replace;
            }
        }

        /// <summary>
        /// Only size.y is used: obj is written upward from matrixPosition, one cell per layer, and
        /// cells past the top are logged and skipped by SetElement.
        /// </summary>
        public void SetElementWithSize(Vector3Int matrixPosition, T obj, Vector3Int size)
        {
            Debug.Log("[Matrix] SetElement " + matrixPosition);
            for (int i = 0; i < size.y; i++)
            {
                SetElement(matrixPosition + Vector3Int.up * i, obj);
            }
        }
        /// <summary>
        /// Visits every cell, including empty ones with a null value, and passes each cell's (x, y,
        /// z) position.
        /// </summary>
        public void IterateEach(Action<T, Vector3Int> iterative)
        {
            for (int x = 0; x < Elements.Length; x++)
            {
                for (int z = 0; z < Elements[x].Length; z++)
                {
                    for (int y = 0; y < Elements[x][z].Length; y++)
                    {
                        iterative(Elements[x][z][y], new Vector3Int(x, y, z));
                    }
                }
            }
        }


        /// <summary>
        /// Collects occupied cells in the inclusive box position ± size; size (2,0,2) checks 5 x 1
        /// x 5 = 25 cells. Out-of-range cells read as null and are skipped, and each result pairs
        /// the element with its (x, y, z) position.
        /// </summary>
        public List<Pair<T, Vector3Int>> NotNullElementsPositions(Vector3Int position, Vector3Int size)
        {
            List<Pair<T, Vector3Int>> result = new List<Pair<T, Vector3Int>>();

            for (int i = position.x - size.x; i < position.x + size.x + 1; i++)
            {
                for (int j = position.z - size.z; j < position.z + size.z + 1; j++)
                {
                    for (int k = position.y - size.y; k < position.y + size.y + 1; k++)
                    {
                        var matrixPosition = new Vector3Int(i, k, j);
                        T element = GetElement(matrixPosition);
                        if (element == null) continue;
                        result.Add(new Pair<T, Vector3Int>()
                        {
                            key = element,
                            value = matrixPosition
                        });
                    }
                }
            }

            return result;
        }
    }
}

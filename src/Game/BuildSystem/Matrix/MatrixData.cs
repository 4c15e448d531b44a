/*
 * A database row for one piece of a matrix. It extends SerialObject with the matrix id, the root
 * piece's instance id and the cell position as text. Position and rotation are stored as strings
 * with three decimals. ParsedMatrixPosition parses the cell text on demand and caches it, and the
 * Ignore attribute keeps that vector out of the table.
 */
#region

using static Patterns.Base;
using Patterns.Portable;
using UnityEngine;

#endregion

namespace Game.BuildSystem.Matrix
{
    public class MatrixData : SerialObject
    {

        /// <summary>
        /// Sets every text field to empty rather than null.
        /// </summary>
        public MatrixData()
        {
            ObjectId = string.Empty;
            MatrixId = 0;
            Rotation = string.Empty;
            Position = string.Empty;
            MatrixPosition = string.Empty;
        }

        public MatrixData(int matrixId, string objectId, Vector3 position, Vector3 eulerRotation, string matrixPosition,
            int instanceId, int rootInstanceId)
        {
            ObjectId = objectId;
            MatrixId = matrixId;
            InstanceId = instanceId;
            RootInstanceId = rootInstanceId;
            Rotation = eulerRotation.ToString("F3");
            Position = position.ToString("F3");
            MatrixPosition = matrixPosition;
        }
        public int RootInstanceId { get; set; }
        public int MatrixId { get; set; }
        public string MatrixPosition { get; private set; }

        [Patterns.Portable.SQLiteDatabase.Ignore]
        public Vector3 ParsedMatrixPosition
        {
            get
            {
                // Zero doubles as "not parsed yet", so a stored (0,0,0) cell is parsed again on
                // each read, giving the same result.
                if (_matrixPosition == Vector3.zero)
                {
                    _matrixPosition = MatrixPosition.ToVector();
                }

                return _matrixPosition;
            }
            set { _matrixPosition = value; }
        }

        private Vector3 _matrixPosition;

        public override string ToString()
        {
            return string.Format("[MatrixData] InstanceId {0}, ObjectId {1}, MatrixId {2}", InstanceId, ObjectId,
                MatrixId);
        }

    }
}

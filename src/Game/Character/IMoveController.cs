using UnityEngine;

namespace Game.Character
{
    /// <summary>
    /// Something that walks and looks: from stick input (Move, LookDelta) or toward world points
    /// (MoveTo, LookAt).
    /// </summary>
    public interface IMoveController
    {
        void Move(float horizontalInput, float verticalInput, MoveState state);

        void MoveTo(Vector3 worldPosition);

        void LookDelta(float horizontalInput, float verticalInput);

        void LookAt(Vector3 targetPosition);
    }
}

/*
 * Classifies the owning entity as single, group member or group leader. It does this by comparing
 * the group's Leader transform with the entity's transform. GroupState runs the checks in a fixed
 * order and writes the result to the serialized _state, so the inspector shows the last value
 * read. Initialize only assigns the group.
 */
using Game.DataBase.Classes;
using Game.Environment.SmartAI;
using Game.SmartAI;
using Patterns.Interfaces;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules
{
    public class SmartAIGroupPart : LogicComponent<SmartAI>, IInitializable<SmartAIGroup>
    {
        [Header("Group")]
        public SmartAIGroup Group;
        [SerializeField] private SmartAiState _state;
        /// <summary>
        /// Order matters because the Single check guarantees Entity exists before IsGroupLeader
        /// reads Entity.transform. An entity with no Group passes neither later check and comes out
        /// Undefined.
        /// </summary>
        public SmartAiState GroupState
        {
            get
            {
                if (IsSingleBehavior())
                    return _state = SmartAiState.Single;
                else if (IsGroupPart())
                {
                    return _state = SmartAiState.GroupPart;
                }
                else if (IsGroupLeader())
                {
                    return _state = SmartAiState.GroupLeader;
                }

                return _state = SmartAiState.Undefined;
            }

        }

        /// <summary>
        /// True when there is no Tame component or it reports not tamable.
        /// </summary>
        public bool CanBeLeader => !Entity.Tame || !Entity.Tame.IsTamable;


        public enum SmartAiState
        {
            Undefined,
            Single,
            GroupPart,
            GroupLeader
        }


        /// <summary>
        /// With no Entity this counts as single. Otherwise it is true only when the leader is this
        /// component's own transform.
        /// </summary>
        public bool IsSingleOrLeader => Entity ? Group.Leader == transform : true;


        public bool IsSingleBehavior()
        {
            return !Entity;
        }


        public bool IsGroupPart()
        {
            return Entity && Group && Group.Leader != Entity.transform;
        }


        public bool IsGroupLeader()
        {
            return CompareLeader(Entity.transform);
        }


        /// <summary>
        /// Returns false whenever Entity or Group is missing.
        /// </summary>
        public bool CompareLeader(Transform transform)
        {
            if (Entity && Group)
            {
                return Group.Leader == transform;
            }

            return false;
        }


        public void Initialize(SmartAIGroup data)
        {
            Group = data;
        }
    }

}

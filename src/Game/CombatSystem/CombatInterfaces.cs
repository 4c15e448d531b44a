using System;
using Game.DataBase.Classes;
using UnityEngine;

namespace Game.CombatSystem
{
    /// <summary>
    /// Something that takes hits: damage is worked out from the attack data and the sender.
    /// </summary>
    public interface IDamageReciever
    {
        bool IsActive { get; }

        void ProcessDamage(AttackData data, Transform sender, Collider hitCollider = null);

        AttackData CalculateDamage(AttackData data, Transform sender);
    }

    /// <summary>
    /// While active, hits are cancelled entirely.
    /// </summary>
    public interface IInvulModule
    {
        bool IsActive { get; set; }

        void Process(AttackData data);
    }

    /// <summary>
    /// While active, hits from the front can be blocked; OnBlock reports each blocked hit.
    /// </summary>
    public interface IBlockModule
    {
        bool IsActive { get; set; }

        event Action<AttackData> OnBlock;

        void ProcessBlock(AttackData data, Transform sender);
    }

    /// <summary>
    /// Lowers damage by defence: ProcessArmour changes the data in place, CalculateDamage works
    /// on a copy.
    /// </summary>
    public interface IArmourModule
    {
        void ProcessArmour(AttackData data);

        AttackData CalculateDamage(AttackData data);
    }
}

using UnityEngine;

namespace SciptableObjects.PowerupEffects
{
    /// <summary>
    /// An effect that runs every frame until it reports IsComplete; Exit runs once at the end.
    /// </summary>
    public interface IContiniousEffects
    {
        bool IsComplete { get; }

        void Execute();

        void Exit();
    }

    /// <summary>
    /// An effect whose state is kept between sessions under its HandlerId.
    /// </summary>
    public interface ISaveableEffects
    {
        string HandlerId { get; }

        void Save();

        void Load();

        void Delete();
    }

    /// <summary>
    /// What the effects bar shows for an effect: localization keys for name and description, and
    /// an icon.
    /// </summary>
    public interface IEffectDescription
    {
        string Name { get; }

        string Description { get; }

        Sprite Icon { get; }
    }
}

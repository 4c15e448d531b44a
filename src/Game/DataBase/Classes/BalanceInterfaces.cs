using Game.Constants;

namespace Game.DataBase.Classes
{
    /// <summary>
    /// A balance row with its own id.
    /// </summary>
    public interface IBalance
    {
        int Id { get; }
    }

    /// <summary>
    /// A record found by its item id.
    /// </summary>
    public interface IIndificator
    {
        int Id { get; }
    }

    /// <summary>
    /// Health of a source; 0 keeps the receiver's current health.
    /// </summary>
    public interface IDamageRecieverBalance
    {
        string SourceName { get; }

        int MaxHealth { get; }
    }

    /// <summary>
    /// Seconds before a taken source comes back; 0 or less means never.
    /// </summary>
    public interface IRespawnBalance
    {
        float RespawnTime { get; }
    }

    /// <summary>
    /// What an environment source shows and gives: its display name, experience and place in the
    /// food chain.
    /// </summary>
    public interface IEnvironmentBalance
    {
        string DisplayName { get; }

        float Experience { get; }

        int FoodChain { get; }
    }

    /// <summary>
    /// Where drops come from (SourceDrop rows with this SourceName) and how they are picked up.
    /// </summary>
    public interface IDropBalance
    {
        string SourceName { get; }

        bool IsUsable { get; }

        float InteractTime { get; }
    }

    /// <summary>
    /// Half-angle in degrees in front of a source within which it blocks.
    /// </summary>
    public interface IBlockBalance
    {
        float BlockAngle { get; }
    }

    /// <summary>
    /// Defence per damage type and the flat damage taken off every hit.
    /// </summary>
    public interface IArmourBalance
    {
        float PierceDefence { get; }

        float SlashDefence { get; }

        float CrushDefence { get; }

        float DamageAbsorption { get; }
    }

    /// <summary>
    /// An item that goes to an equipment slot and wears down from its full durability.
    /// </summary>
    public interface IEquipable
    {
        EquipReference EquipReference { get; }

        int Durability { get; }
    }
}

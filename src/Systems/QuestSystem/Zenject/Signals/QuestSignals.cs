/*
 * Declares the string-argument Zenject signals used by game events. The last type parameter is the
 * signal type itself, and PlayerSignal reuses GameSignal's two-string signature.
 */
namespace Systems.QuestSystem.Zenject.Signals
{
	public class GameSignal : global::Zenject.Signal<string, string, GameSignal>
	{

	}

	public class CraftSignal : global::Zenject.Signal<string, string, string, CraftSignal>
	{

	}

	public class PlayerSignal : GameSignal
	{

	}

	public class AttackSignal : global::Zenject.Signal<string, string, string, AttackSignal>
	{

	}

	public class InventorySignal : global::Zenject.Signal<string, string, string, InventorySignal>
	{

	}

	public class EventAggregatorSignal : global::Zenject.Signal<string, EventAggregatorSignal>
	{

	}
}

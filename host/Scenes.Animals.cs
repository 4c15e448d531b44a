// The animals: their prefabs (SmartAI with its modules, the behaviour asset with its states and conditions, damage,
// drop, nav agent, the tame interactions of a tamable one), and in GameScene a herd of rabbits (peaceful), a wolf
// (aggressive) and a boar (tamable, ridable), the tame manager with its tamed group, and the pet status canvas.
using System.Collections.Generic;
using Game;
using Game.Attack;
using Game.Character;
using Game.CombatSystem;
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.Environment.SmartAI.Modules.TameInteraction;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.SmartAI;
using Game.SmartAI.Behaviour;
using Game.SmartAI.Behaviour.AnimalStates;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.RangedFloat;
using Patterns.SaveSystems;
using SciptableObjects.SerializableList;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Assets the animals share: the list of damage receivers they look for targets in (the player joins it),
        /// their behaviour asset, and each animal's prefab (the herds refill from it, the tame manager restores tamed boars
        /// from the boar's).</summary>
        static class AnimalAssets
        {
            public static DamageRecieverList Damagables;
            public static SmartAIBehaviour Behaviour;
            public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        }

        /// <summary>The island segment the herds stand in: their saves name it, and its load (LocationManager) restores
        /// the tamed animals saved there.</summary>
        const string AnimalsSegment = "Segment_0_0";

        static partial void RegisterAnimals()
        {
            AnimalAssets.Damagables = ScriptableObject.CreateInstance<DamageRecieverList>();
            AnimalAssets.Behaviour = BehaviourAsset();
            foreach (var animal in new[] { "Rabbit", "Wolf", "Boar" })
                AnimalAssets.Prefabs[animal] = Engine.CreateAsset(() => Animal(animal, null, Vector3.zero, 0));
            // The player is a target the animals find: its damage receiver joins their list, as the prefab references it.
            if (PlayerAssets.Prefab != null)
                Set(PlayerAssets.Prefab.GetComponent<DamageReciever>(), "_damagableList", AnimalAssets.Damagables);

            // The pet status bars SmartAITame spawns over a tamed animal.
            Resources.Register("TameCanvas", () => Engine.CreateAsset(() =>
            {
                var go = Obj("TameCanvas");
                Add<SmartAITameUIController>(go, ("_canvas", Add<Canvas>(go)),
                    ("_healthImage", Add<Image>(Obj("TameHealth", go.transform))), ("_hungerImage", Add<Image>(Obj("TameHunger", go.transform))));
                return go;
            }));
        }

        /// <summary>The behaviour asset: root states by priority (later wins), each a selection of its own states.</summary>
        static SmartAIBehaviour BehaviourAsset()
        {
            var patrol = State<PatrolBehaviourState>();
            Set(patrol, "_inConditions", new List<SerializableCondition> { Cooldown(2, 5) });
            var peace = State<PeaceBehaviourParent>(State<IdleBehaviourState>(), patrol, State<EvadeBehaviourState>());

            var block = State<BlockBehaviour>();
            block.TimerCondition = Cooldown(1, 2);
            var stronger = State<StrongerCondition>(State<TauntBehaviour>(), State<StalkingBehaviourState>(), State<PursueBehaviourState>(),
                State<MinimalDistanceBehaviourState>(), State<AttackBehaviourState>(), block);
            var targetFound = State<TargetFoundBehaviourParent>(State<WeakerCondition>(State<EscapeBehaviourState>()), stronger);

            var root = State<SmartAIBehaviour>(peace, targetFound, State<TamableBehaviourState>(State<IdleBehaviourState>()),
                State<StayBehaviourState>(), State<HitReactionState>(), State<RidedBehaviour>(), State<DieBehaviourState>());
            root.name = "AnimalBehaviour";
            Set(root, "m_Properties", ScriptableObject.CreateInstance<PropertyList>());
            return root;
        }

        static T State<T>(params SmartAiBehaviourModule[] states) where T : SmartAiBehaviourModule
        {
            var state = ScriptableObject.CreateInstance<T>();
            state.name = typeof(T).Name;
            Set(state, "_modules", new List<SmartAiBehaviourModule>(states));
            return state;
        }

        static RandomCooldownCondition Cooldown(float min, float max)
        {
            var condition = ScriptableObject.CreateInstance<RandomCooldownCondition>();
            Set(condition, "_delay", new RangedFloat(min, max));
            return condition;
        }

        /// <summary>An animal named as its balance rows (SourceBalance, AIBehavourBalance, AttackBalance, SourceDrop):
        /// id 0 makes a prefab whose ConstantInstanceID takes an id where it is spawned.</summary>
        static GameObject Animal(string name, Transform parent, Vector3 position, int id)
        {
            var go = Obj(name, parent);
            go.transform.position = position;
            // The animator controller first, so it sees a trigger before the animator consumes it.
            Add<AnimalAnimatorController>(go);
            Add<Animator>(go);
            Add<NavMeshAgent>(go, ("radius", 0.4f));
            var body = Add<BoxCollider>(go, ("size", new Vector3(0.8f, 1f, 1.2f)), ("center", new Vector3(0, 0.5f, 0)));
            Add<ConstantInstanceID>(go, ("_handlerId", id), ("_scene", id == 0 ? null : AnimalsSegment));
            Add<DamageReciever>(go, ("_damagableList", AnimalAssets.Damagables));
            Add<StaminaModule>(go);
            Add<InteractableManagerModule>(go, ("InteractableList", Interactables));
            Add<DropModule>(go);
            Add<DropInteractable>(go, ("InteractableList", Interactables));

            // The jaws: a trigger the attack's hit window switches on.
            var jaws = Obj("Jaws", go.transform);
            jaws.transform.localPosition = new Vector3(0, 0.5f, 0.9f);
            Add<Rigidbody>(jaws, ("isKinematic", true));
            Add<BoxCollider>(jaws, ("size", new Vector3(0.8f, 1f, 1f)), ("isTrigger", true), ("enabled", false));
            var jawsCondition = Add<TriggerEnterCondition>(jaws);
            jawsCondition.AttachedColliders = jaws.GetComponents<Collider>();

            Add<SmartAI>(go, ("_behaviour", AnimalAssets.Behaviour));
            Add<SmartAITarget>(go, ("DamagableList", AnimalAssets.Damagables));
            Add<SmartAIMove>(go);
            Add<SmartAIAttack>(go, ("AttackColliders", new[] { jawsCondition }));

            if (name == "Boar")
            {
                var tame = Add<SmartAITame>(go);
                foreach (var interactable in new InteractableModule[] { Add<TameInteractionState>(go), Add<FeedTameState>(go),
                             Add<OrderStayTameState>(go), Add<OrderDefaultTameState>(go), Add<OrderAgressionState>(go),
                             Add<OrderDefaultAgressionState>(go), Add<SummonModule>(go) })
                {
                    interactable.InteractableList = Interactables;
                    Set(interactable, "_entity", tame);
                }
                var saddle = Obj("Saddle", go.transform);
                saddle.transform.localPosition = new Vector3(0, 1f, 0);
                var ride = Add<RideModule>(go, ("RideRoot", saddle.transform));
                Add<RideInteractable>(go, ("InteractableList", Interactables), ("_entity", ride));
            }
            return go;
        }

        /// <summary>A herd: SmartAIGroup with its id and members (named "Name", "Name (1)"...), and the animal's prefab
        /// it refills from (its _currentAI, as the inspector sets it).</summary>
        static SmartAIGroup Herd(string name, Transform root, Vector3 position, int id, string animal, int count)
        {
            var herd = Obj(name, root);
            herd.transform.position = position;
            Add<ConstantInstanceID>(herd, ("_handlerId", id), ("_scene", AnimalsSegment));
            for (int i = 0; i < count; i++)
                Animal(i == 0 ? animal : animal + " (" + i + ")", herd.transform, position + new Vector3(i, 0, 0), id + 1 + i);
            return Add<SmartAIGroup>(herd, ("_currentAI", AnimalAssets.Prefabs[animal]));
        }

        static partial void AddAnimals(Transform root)
        {
            // On the island segment's ground, half a unit up (its herd's position is where a member evades back to).
            var animals = Obj("Animals", root).transform;
            Herd("RabbitHerd", animals, new Vector3(10, 0.5f, 25), 13100, "Rabbit", 2);
            Herd("WolfPack", animals, new Vector3(40, 0.5f, 40), 13200, "Wolf", 1);
            Herd("BoarHerd", animals, new Vector3(16, 0.5f, 10), 13300, "Boar", 1);

            var tamed = Obj("TamedAnimals", animals);
            Add<SmartAITameManager>(tamed, ("avalibleAnimals", new[] { AnimalAssets.Prefabs["Boar"].GetComponent<SmartAI>() }));
        }
    }

    /// <summary>
    /// The animal's animator controller and clips, as the editor makes them: the attack trigger plays the attack layer's
    /// "Attack" state for a second, whose clip events open (at 0.3 s) and close (at 0.6 s) the hit window of attack
    /// collider 0 through the AttackAnimatorListener; the taunt trigger plays "Taunt" for a second.
    /// </summary>
    public class AnimalAnimatorController : MonoBehaviour
    {
        Animator _animator;
        AttackAnimatorListener _listener;
        float _start = -1;
        int _step;

        void Update()
        {
            if (_animator == null) _animator = GetComponent<Animator>();
            if (_listener == null) _listener = GetComponent<AttackAnimatorListener>();
            foreach (var (trigger, state) in new[] { ("AttackTrigger", "Attack"), ("IsTaunt", "Taunt") })
                if (_start < 0 && _animator.GetBool(trigger))
                {
                    _animator.Play(state, 1);
                    _start = Time.time;
                    _step = state == "Attack" ? 0 : 2;
                }
            if (_start < 0) return;
            float t = Time.time - _start;
            if (_step == 0 && t >= 0.3f && _listener != null) { _step = 1; _listener.AttackStart(0); }
            if (_step == 1 && t >= 0.6f) { _step = 2; _listener.AttackEnd(0); }
            if (t >= 1f) { _animator.Play(Animator.DefaultStateName, 1); _start = -1; }
        }
    }
}

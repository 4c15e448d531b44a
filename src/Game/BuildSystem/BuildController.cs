/*
 * Runs interactive placement of one build piece at a time. A piece comes from the pool in one of
 * two ways: from a craft recipe, where the ingredients are discarded up front, or from an
 * inventory item, which is discarded only once the piece is accepted. It is wrapped in PlacingData
 * and handed to TurnOn, which starts a coroutine that raycasts from the camera about 33 times a
 * second and snaps the piece to a connection dot or a tagged surface. AcceptPlaceItem re-checks
 * the spot, places the piece, registers it in the matrix, then starts another of the same kind if
 * resources remain. Cancel and TurnOff stop the coroutine and despawn the piece. Every change of
 * PlacingData is broadcast through OnPlacingData.
 */
using System;
using System.Collections;
using System.Linq;
using Game.BuildSystem.Matrix;
using Game.Constants;
using Game.Craft;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment.Effector;
using Game.Inventory;
using Game.Player;
using Patterns.Portable.Extensions;
using Patterns.SaveSystems;
using GALMEZA.Plugins.Splunk;
using SciptableObjects.AudioEvents;
using SciptableObjects.Buildings;
using Services.Analytics;
using Systems.Pool;
using UnityEngine;
using Patterns.Portable.Singletons;

namespace Game.BuildSystem
{
    public class BuildController : SingletonMono<BuildController>
    {
        /// <summary>
        /// Length of the placement ray, and the distance in front of the camera where the piece
        /// hangs when the ray hits nothing.
        /// </summary>
        private const float MaxLegth = 15f;

        [SerializeField] public CarcassData CarcassData;
        [SerializeField] public ScriptableAudio Audio;

        public MaterialSwapEffector BuildEffector;

        [SerializeField] private PlacingData _placingData;

        public const string BUILD_PATH = "BuildPrimitives/";

        public PlacingData PlacingData
        {
            get
            {
                return _placingData;
            }
            // Every assignment raises OnPlacingData, including null, so listeners such as
            // BuildData hear both the start and the end of a placement.
            private set
            {
                _placingData = value;
                if (OnPlacingData != null)
                {
                    OnPlacingData(value);
                }
            }
        }

        public static event Action<PlacingData> OnPlacingData;

        private void OnEnable()
        {
            // Build requests from the context menu arrive here while the controller is enabled,
            // and saved buildings are rebuilt on load.
            SaveController.OnLoad += BuildSaveModule.LoadLocation;
            Game.UI.ContextMenuUIController.OnBuild += Build;
        }
        private void OnDisable()
        {
            SaveController.OnLoad -= BuildSaveModule.LoadLocation;
            Game.UI.ContextMenuUIController.OnBuild -= Build;
        }

        /// <summary>
        /// Any piece already being placed is cancelled first, because TurnOn refuses to start while
        /// PlacingData is set. The recipe's ingredients for one craft are then discarded with the
        /// flag false; Cancel passes the same records with true.
        /// </summary>
        public void BuildResources(CraftPivot pivot)
        {
            Cancel();
            var records = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == pivot.RecepieId);
            Debug.Log("Discard Resources " + records.Length);

            CraftManager.DiscardResources(records, 1, false);

            // The prefab is looked up by the name of the recipe's ResultId. An empty spawn is
            // reported to Splunk with that id.
            var _pirefabitem = AutoMonoSingleton<SmartPool>.Instance.Spawn(SingletonMono<PrefabsManager>.Instance.GetPrefab(pivot.ResultId.ToName()));
            if (!_pirefabitem)
            {
                SingletonMono<SplunkController>.Instance.SendException("[BuildController] All Ref","BuildController \n BuildResources(CraftPivot pivot) " + pivot.ResultId);
            }

            TurnOn(new PlacingData(this, Camera.main.transform, _pirefabitem.GetComponent<BuildObject>(),
                pivot));
        }


        public void Build(ItemRecord record)
        {
            // Any piece still being placed is cancelled first, refunding a crafted recipe; the new
            // item is only taken from inventory on acceptance.
            Cancel();
            // The prefab is looked up directly by the item record's name.
            var _pirefabitem = AutoMonoSingleton<SmartPool>.Instance.Spawn(SingletonMono<PrefabsManager>.Instance.GetPrefab(record.Name));
            if (!_pirefabitem)
            {
                SingletonMono<SplunkController>.Instance.SendException("[BuildController] All Ref", "BuildController \n Build(InventoryRecord record) " + record.Name);
            }
            TurnOn(new PlacingData(this, Camera.main.transform, _pirefabitem.GetComponent<BuildObject>(),
                record));
        }

        private IEnumerator _placing;
        /// <summary>
        /// One instance is reused by every Placing iteration, giving one FindRoot pass every 0.03
        /// s, about 33 per second.
        /// </summary>
        readonly WaitForSeconds _placingRate = new WaitForSeconds(0.03f);

        public static string GetPath(int id)
        {
            return GetPath(id.ToName());
        }
        /// <summary>
        /// Prefixes the resources path of the name with BUILD_PATH, so every result starts with
        /// "BuildPrimitives/".
        /// </summary>
        public static string GetPath(string name)
        {
            return BUILD_PATH + name.GetResourcesPath();
        }

        /// <summary>
        /// Maps each non-null collider to the first T on it or its parents, then drops misses and
        /// the piece itself. Several colliders under one object give duplicate entries. A null
        /// array returns null, which ConnectCheck treats as no connection.
        /// </summary>
        public static T[] Cast<T>(Collider[] colliders, T buildObject) where T : Component
        {
            if (colliders == null)
            {
                return null;
            }

            return colliders.Where(x => x != null).Select(x => x.GetComponentInParent<T>())
                .Where(x => x != null && x != buildObject)
                .ToArray();
        }

        /// <summary>
        /// UpdateConnectings picks a root and a dot from the candidates near nearVector. When
        /// connected, the position is the root carcass position plus the dot offset passed through
        /// the root's TransformVector, so the root's rotation and scale apply to it. The rotation
        /// is carcass rotation × dot rotation × AdditiveRotation, so Rotate steps stack on top of
        /// the snapped orientation.
        /// </summary>
        public static bool ConnectCheck(PlacingData processData, BuildObject[] buildObjects, Vector3 nearVector)
        {
            if (buildObjects == null)
            {
                Debug.LogWarning("(buildObjects == null)");
                return false;
            }

            processData.UpdateConnectings(buildObjects, nearVector);

            if (processData.IsConnected)
            {
                processData.BuildObject.transform.position = processData.ConnectionRoot.CarcassTransform.position +
                                                             processData.ConnectionRoot.transform.TransformVector(processData.ConnectionDot.WorldLocalDelta);

                processData.BuildObject.transform.rotation =
                    processData.ConnectionRoot.CarcassTransform.rotation
                    * processData.ConnectionDot.WorldLocalRotation * processData.AdditiveRotation;
            }

            return processData.IsConnected;
        }

        public static Collider[] CheckBox(BuildObject buildObject, Vector3 hitPoint, Quaternion needRotation, BoxCollider buildCollider)
        {
            // Sphere query around the hit point, on all layers with triggers ignored. The radius
            // is the length of the box size vector: a size of (2,1,2) gives a radius of 3.
            Collider[] _thes = Physics.OverlapSphere(
                hitPoint,
                buildCollider.size.magnitude,
                -1, QueryTriggerInteraction.Ignore);

            return _thes;
        }

        /// <summary>
        /// Returns true when the piece may be placed, and always leaves BuildState at Active or
        /// Error. Order: cast the ray and drop self hits; float at max range on a miss; take the
        /// nearest hit; try to snap to overlapping pieces; otherwise require the nearest hit to be
        /// on a surface whose tag the piece accepts.
        /// </summary>
        private static bool FindRoot(PlacingData data)
        {
            // Only the camera's yaw is kept, so a piece that is not snapped stays upright.
            Quaternion _needRotation = Quaternion.Euler(0f, data.RaycastRoot.rotation.eulerAngles.y, 0f);

            RaycastHit[] castHits = Physics.RaycastAll(data.RaycastRoot.position, data.RaycastRoot.forward, MaxLegth, -1);
            // Hits on the piece's own child colliders and on its build collider are removed, so
            // the ray never lands on the piece being placed.
            castHits = castHits
                .Where(z => z.transform.parent != data.BuildObject.transform
                && z.collider != data.BuildObject.BuildCollider)
                .ToArray();

            if (castHits.Length == 0)
            {
                data.BuildObject.transform.position = data.RaycastRoot.position + data.RaycastRoot.forward * MaxLegth;
                data.BuildState = BuildState.Error;
                return false;
            }

            // Chosen by the Nearest extension relative to the ray origin. The overlap search and
            // snapping both start from this point.
            RaycastHit _raycastHit = castHits.Nearest(data.RaycastRoot.position);

            Debug.DrawRay(data.RaycastRoot.position, data.RaycastRoot.forward * MaxLegth, Color.black);
            Debug.DrawLine(data.RaycastRoot.position, _raycastHit.point, Color.green);

            Collider[] _overlaps = CheckBox(data.BuildObject, _raycastHit.point, _needRotation, data.BuildObject.BuildCollider);
            BuildObject[] _buildObjects = Cast<BuildObject>(_overlaps, data.BuildObject);
            if (ConnectCheck(data, _buildObjects, _raycastHit.point))
            {
                data.BuildState = BuildState.Active;
                return true;
            }

            // Reached only when no snap was found: the piece can then sit only on hits whose
            // collider tag is listed in its Tags.
            castHits = castHits
                .Where(x => data.BuildObject.Tags.Contains(x.collider.tag))
                .ToArray();

            // RaycastHit is a struct, so Contains compares by value. If the nearest hit is
            // untagged, placement fails even when a farther tagged hit exists.
            if (!castHits.Contains(_raycastHit))
            {
                data.BuildState = BuildState.Error;

                data.BuildObject.transform.position = _raycastHit.point;
                data.BuildObject.transform.rotation = _needRotation;

                return false;
            }

            if (castHits.Length > 0)
            {
                data.BuildObject.transform.position = _raycastHit.point;
                data.BuildObject.transform.rotation = _needRotation;

                // Both paths set Active. When other pieces overlap, the result also depends on the
                // tag of the hit transform being in Tags.
                if (_buildObjects == null)
                {
                    data.BuildState = BuildState.Active;
                    return true;
                }
                data.BuildState = BuildState.Active;
                return data.BuildObject.Tags.Contains(_raycastHit.transform.tag);
            }
            else
            {
                data.BuildObject.transform.position = _raycastHit.point;
                data.BuildObject.transform.rotation = _needRotation;
                data.BuildState = BuildState.Error;
                return false;
            }
        }

        /// <summary>
        /// Loops until StopCoroutine. The bool from FindRoot is ignored here; only BuildState shows
        /// the result between ticks.
        /// </summary>
        IEnumerator Placing()
        {
            while (true)
            {
                FindRoot(PlacingData);
                yield return _placingRate;
            }
        }

        /// <summary>
        /// Callers must clear the current placement first, through Cancel, TurnOff or acceptance.
        /// Otherwise the call only logs an error.
        /// </summary>
        public void TurnOn(PlacingData prossData)
        {
            if (PlacingData != null)
            {
                Debug.LogError("[BuildController] -> TurnOn : Already active. Use TurnOff first! ");
                return;
            }

            PlacingData = prossData;

            BuildEffector.GameInitialize(prossData.BuildObject.gameObject);

            // Any previous coroutine is stopped so two loops never move the same piece.
            if (_placing != null)
            {
                StopCoroutine(_placing);
            }

            _placing = Placing();
            StartCoroutine(_placing);
        }

        /// <summary>
        /// FindRoot is run again synchronously, so the decision uses the current camera pose and
        /// not the last tick. On failure the placement stays active and only a tip is shown.
        /// </summary>
        public void AcceptPlaceItem(PlacingData placingData)
        {
            if (placingData == null)
            {
                return;
            }

            if (!FindRoot(placingData))
            {
                Tips.TipsManager.Instance.AddTip("Cant place here.", 3f, 0);
                Debug.LogError("CANT PLACE HERE! NOTHING TO HIT");
                return;
            }

            if (OnStructurePlaced != null)
            {
                OnStructurePlaced(placingData.BuildObject);
            }

            AnalyticsService.SendEvent("Builded", placingData.BuildObject.gameObject.name, string.Empty);
            // Only connected pieces, or pieces allowed to be a root, are recorded in the matrix.
            // All others are placed with the flag true.
            if (placingData.IsConnected || placingData.CanBeRoot)
            {
                MatrixManager.Instance.NewElement(placingData.ConnectionRoot, placingData.BuildObject, placingData.ConnectionDot);
                placingData.BuildObject.Place(null, false);
            }
            else
            {
                placingData.BuildObject.Place(null, true);
            }
            placingData.BuildState = BuildState.Builded;

            if (Audio != null)
            {
                Audio.Play(PlayerObject.Instance.Attack.AudioSource);
            }

            // PlacingData is cleared before TryContinue, because TryContinue calls Build or
            // BuildResources, and TurnOn would reject them while it is set. The placed piece is
            // not despawned; it stays in the world.
            StopCoroutine(_placing);
            _placing = null;

            PlacingData = null;

            TryContinue(placingData);
        }

        /// <summary>
        /// Raised before the piece is registered or placed, with the piece just accepted.
        /// </summary>
        public static Action<BuildObject> OnStructurePlaced;


        /// <summary>
        /// A crafted piece restarts only if the inventory still covers one more craft; the next
        /// BuildResources discards those ingredients. An item piece first removes one from
        /// inventory, then restarts while the record's Count is above zero.
        /// </summary>
        private void TryContinue(PlacingData placingData)
        {
            if (placingData.CraftPivot != null)
            {
                CraftRecord[] records = DataBaseManager.BalanceDataBase
                    .Table<CraftRecord>()
                    .Where(rec => rec.RecepieId == placingData.CraftPivot.RecepieId)
                    .ToArray();

                CraftPivot recordsToCraft = placingData.CraftPivot;


                if (CraftManager.HasEnoughResources(records, 1))
                {
                    BuildResources(recordsToCraft);
                }
            }

            if (placingData.ItemRecord != null)
            {
                ItemStorageManager.Discard(placingData.ItemRecord, 1);
                ItemRecord recordsToCraft = placingData.ItemRecord;
                if (recordsToCraft.Count > 0)
                {
                    Build(recordsToCraft);
                }
            }
        }

        /// <summary>
        /// Unlike Cancel, this neither refunds recipe ingredients nor changes BuildState.
        /// </summary>
        public void TurnOff()
        {
            if (PlacingData == null)
            {
                return;
            }

            StopCoroutine(_placing);
            _placing = null;

            AutoMonoSingleton<SmartPool>.Instance.Despawn(PlacingData.BuildObject.gameObject);
            PlacingData = null;
        }

        /// <summary>
        /// PlacingData is read for the state change, the despawn and the recipe lookup, and is
        /// cleared only at the end, which also tells OnPlacingData listeners.
        /// </summary>
        public void Cancel()
        {
            if (PlacingData == null)
            {
                return;
            }

            StopCoroutine(_placing);
            _placing = null;

            PlacingData.BuildState = BuildState.Builded;
            AutoMonoSingleton<SmartPool>.Instance.Despawn(PlacingData.BuildObject.gameObject);

            if (PlacingData.CraftPivot != null)
            {
                var records = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(
                    rec => rec.RecepieId == PlacingData.CraftPivot.RecepieId);
                CraftManager.DiscardResources(records, 1, true);
            }

            PlacingData = null;
        }

        /// <summary>
        /// AdditiveRotation is multiplied on the right, so calls accumulate: four 90° steps bring
        /// it back to the start. The rotation only shows while the piece is snapped, because
        /// unsnapped pieces use the yaw-only rotation in FindRoot.
        /// </summary>
        public void Rotate()
        {
            if (PlacingData != null)
            {
                CarcassRotationStep _rotationStep =
                    CarcassData.RotationSteps.FirstOrDefault(x => x.BuildType == PlacingData.BuildObject.BuildType);

                if (_rotationStep == null)
                {
                    Debug.Log("Cant Rotate This. No Data! ");
                    return;
                }

                Quaternion _qRotation = _rotationStep.RotationStep;

                PlacingData.AdditiveRotation = PlacingData.AdditiveRotation * _qRotation;
            }
        }
    }
}

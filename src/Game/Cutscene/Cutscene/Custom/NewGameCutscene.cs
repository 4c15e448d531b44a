/*
 * Runs the scripted new-game tutorial on the cutscene character. Start picks up the player's
 * controller if none is assigned, then Initialize freezes the character into a lying pose and
 * launches MainCoroutine. MainCoroutine runs its phases in a fixed order: it loads the helper
 * scene, then waits for enough camera-axis input, then for the player to reach the chest spot,
 * then blends the hand onto the chest, and finally waits for the helper's use click. Between
 * phases it shows or hides game-canvas widgets and forces movement states. Complete marks the
 * tutorial done in DataBasePrefs, destroys the cutscene character and spawns a fresh player at its
 * last position and rotation.
 */
using System.Collections;
using System.Linq;
using Game.Character;
using Game.GameOver;
using Game.Interaction.GameInteractables;
using Game.Player;
using HelperSystem;
using HelperSystem.Actions.Tutorial;
using HelperSystem.Data;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.Singletons;
using Patterns.RangedFloat;
using Patterns.SaveSystems;
using RootMotion.FinalIK;
using Services.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.UI;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Systems.Seamless_World;
using UnityEngine.UI;

namespace Game.Cutscene.Cutscene.Custom
{
    public class NewGameCutscene : AbstractCutscene
    {
        /// <summary>
        /// Only the presence of this key matters to IsDone; the stored text "true" is never read
        /// back.
        /// </summary>
        public const string TUTORIAL_KEY = "TUTORIAL_DONE";
        public GameObject character;
        public Transform characterRoot;

        public Animator Animator;
        public HumanoidController HumanoidController;

        [SerializeField]
        private Transform _chestPlayerPos;

        [SerializeField]
        private Transform _lookTarget;

        [SerializeField]
        private DropInteractable _fakeChestWithLoot;

        [SerializeField]
        private GameObject _fakeCanvas;

        [SerializeField]
        private Image _background;

        private bool _waitForTutorComplete = true;
        private GameObject _gamePlayer;
        private IEnumerator _mainIE;

        /// <summary>
        /// Reading checks only that the key exists, so any stored value counts as done. Setting
        /// true writes the key, and setting false deletes it.
        /// </summary>
        public static bool IsDone
        {
            get { return DataBasePrefs.HasKey(TUTORIAL_KEY); }
            set
            {
                if (value)
                {
                    DataBasePrefs.WriteKey(TUTORIAL_KEY, "true");
                }
                else
                {
                    DataBasePrefs.DeleteKey(TUTORIAL_KEY);
                }
            }
        }

        private void Start()
        {
            // Falls back to the controller held by the player's input when the inspector leaves it
            // empty. Every later phase reads HumanoidController, so it must be set by now.
            if (HumanoidController == null && PlayerObject.HasInstance)
            {

                HumanoidController = PlayerObject.Instance.Input._controller;
            }

            // This 0.3 does not last: Initialize, two lines below, calls PresetScene, which sets
            // 0.2. The cutscene therefore starts at 0.2 whenever a DayCycleManager exists.
            if (SingletonMono<DayCycleManager>.Instance)
            {
                SingletonMono<DayCycleManager>.Instance.DayCycle.Percents = 0.3f;
            }

            Initialize();
        }

        public void PresetScene()
        {
            if (SingletonMono<DayCycleManager>.Instance)
            {
                SingletonMono<DayCycleManager>.Instance.DayCycle.Percents = 0.2f;
            }
        }

        /// <summary>
        /// Puts the character into its scripted pose. It moves the character to characterRoot,
        /// mutes animator layer 1 and forces the Dead move state. It also zeroes the aim IK, turns
        /// off look IK and additive rotation, and clamps vertical look to -30..30.
        /// </summary>
        public void PresetCharacter()
        {
            character.transform.position = characterRoot.position;
            Animator.SetLayerWeight(1, 0f);

            var moveInput = PlayerObject.Instance.Input.FirstOrDefault<MoveInputModule>();
            moveInput.ForceState = MoveState.Dead;

            HumanoidController.aimIk.UseWeight = true;
            HumanoidController.aimIk.Weight = 0f;
            HumanoidController.DoLookIk = false;
            HumanoidController.moving.EnableAdditiveRotate = false;

            HumanoidController._targetManager.EnableYClamp = true;
            HumanoidController._targetManager._RotationLimits = new RangedFloat(-30f, 30f);
            // The loop stops at Length - 2, so the last two bones keep their weights. For example,
            // with 5 bones only indexes 0, 1 and 2 are zeroed.
            for (int i = 0; i < HumanoidController._bodyAim.solver.bones.Length - 2; i++)
            {
                HumanoidController._bodyAim.solver.bones[i].weight = 0f;
            }
        }
        /// <summary>
        /// Restores layer 1, the free move state, look IK and additive rotation, and removes the Y
        /// clamp. The rotation limits and the body-aim bone weights stay as PresetCharacter left
        /// them.
        /// </summary>
        public void RevertCharacter()
        {
            Animator.SetLayerWeight(1, 1f);
            var moveInput = PlayerObject.Instance.Input.FirstOrDefault<MoveInputModule>();
            moveInput.ForceState = MoveState.None;

            HumanoidController.aimIk.UseWeight = true;
            HumanoidController.aimIk.Weight = 0f;
            HumanoidController.DoLookIk = true;
            HumanoidController.moving.EnableAdditiveRotate = true;
            HumanoidController._targetManager.EnableYClamp = false;
        }

        /// <summary>
        /// Turns the HUD and every control widget back on, undoing what MainCoroutine hid. The
        /// as-cast gives null if no GameCanvasUIController is registered.
        /// </summary>
        public void SetDefaultCanvas()
        {
            var gameCanvas = GameUIManager.Instance.UIControllers.FirstOrDefault(x => x is GameCanvasUIController) as GameCanvasUIController;
            gameCanvas.Hud.SetActive(true);
            gameCanvas.SetActiveController<HudMenuUIContoller>(true);
            gameCanvas.UserControlls.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.HideOnRelease = true;
            gameCanvas.UserControlls.TouchPad.SetActive(true);
            gameCanvas.UserControlls.AttackPanel.SetActive(true);
            gameCanvas.UserControlls.UseButton.SetActive(true);
        }

        /// <summary>
        /// The character is preset before the coroutine starts, so the first phase already sees the
        /// frozen pose. The data argument is ignored.
        /// </summary>
        public override void Initialize(object data = null)
        {
            PresetCharacter();
            PresetScene();
            _mainIE = MainCoroutine();
            StartCoroutine(_mainIE);
        }

        public override void SetActive(bool state)
        {
        }

      

        #region COROUTINES

        protected internal override IEnumerator MainCoroutine(object data = null)
        {
            // Points LocationManager.player at the cutscene controller's transform while the
            // tutorial runs.
            if (SingletonMono<LocationManager>.HasInstance)
            {
                SingletonMono<LocationManager>.Instance.player = HumanoidController.transform;
            }
            // The loot chest stays inert until the hand has reached it, further down.
            _fakeChestWithLoot.IsActive = false;

            // Events "1" to "4" mark each tutorial stage as it is reached; "4" is sent from
            // Complete.
            AnalyticsService.SendEvent("Game", "Tutorial", "1");
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            var gameCanvas = GameUIManager.Instance.UIControllers.FirstOrDefault(x => x is GameCanvasUIController) as GameCanvasUIController;
            gameCanvas.Hud.SetActive(false);
            gameCanvas.SetActiveController<HudMenuUIContoller>(false);
            gameCanvas.UserControlls.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(false);
            gameCanvas.UserControlls.Joystick.HideOnRelease = false;
            gameCanvas.UserControlls.AttackPanel.SetActive(false);
            gameCanvas.UserControlls.UseButton.SetActive(false);
            // Waits for the helper scene first, because each phase below posts events to
            // HelperController.
            yield return LoadHelper();
            SetFakeCanvasState(true);
            // The fade runs over 3 seconds alongside the look phase, and the fake canvas is
            // switched off once it has finished.
            _background.CrossFadeAlpha(0f, 3f, false);
            // This runs as a separate coroutine, so the look phase is not held up by the fade.
            StartCoroutine(SwitchOffFakeCanvas(3f));
   
            yield return LookTutorial();
            var moveInpyt = PlayerObject.Instance.Input.FirstOrDefault<MoveInputModule>();
            // Once the player has looked around, the forced state changes from Dead to Lay and the
            // joystick is shown for the movement phase.
            moveInpyt.ForceState = MoveState.Lay;

            gameCanvas.UserControlls.Joystick.gameObject.SetActive(true);
            AnalyticsService.SendEvent("Game", "Tutorial", "2");
            yield return MovementTutorial();
            Animator.SetInteger("WeaponArmed", -1);
            moveInpyt.ForceState = MoveState.Crouch;
            gameCanvas.UserControlls.SetActivePanels(false);

            // CorrectPlayerPos and LookAtChest run alongside the hand blend. MainCoroutine does
            // not wait for either of them to finish.
            StartCoroutine(CorrectPlayerPos());
            StartCoroutine(LookAtChest());
            // Layer 1 is raised before the reach starts. RemoveHandOnChest later lowers it in step
            // with the IK weight.
            Animator.SetLayerWeight(1, 1f);
            yield return PutHandOnChest();
            _fakeChestWithLoot.IsActive = true;
            gameCanvas.UserControlls.TouchPad.SetActive(false);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(false);
            gameCanvas.UserControlls.AttackPanel.SetActive(true);
            AnalyticsService.SendEvent("Game", "Tutorial", "3");
            // The joystick and touch pad are hidden here and the attack panel is shown, so only
            // the use action is left for this phase.
            yield return OpenTutorial();
            yield return RemoveHandOnChest();
            Animator.SetLayerWeight(1, 0f);
            Animator.SetInteger("WeaponArmed", 0);
            moveInpyt.ForceState = MoveState.None;
            // Complete must come last, because it destroys the character that RevertCharacter and
            // the canvas settings still refer to.
            SetDefaultCanvas();
            RevertCharacter();
            Complete();
        }

        /// <summary>
        /// Each frame it turns the target manager toward _lookTarget at a rate of deltaTime*3. It
        /// stops once LookAt returns 1 or less, or once the controller has been destroyed.
        /// </summary>
        private IEnumerator LookAtChest()
        {
            Debug.Log("[Cutscene] -> LookAtChest");
            while (HumanoidController && HumanoidController._targetManager.LookAt(_lookTarget.position, Time.deltaTime * 3f) > 1f)
            {
                yield return null;
            }
        }

        private IEnumerator SwitchOffFakeCanvas(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetFakeCanvasState(false);
        }

        /// <summary>
        /// Ends after 10 units of camera movement. The absolute X and Y axis values are each scaled
        /// by deltaTime and added up, so frame rate does not matter. For example, holding Mouse X
        /// at 1 with no Y input takes 10 seconds; with no input it never ends.
        /// </summary>
        private IEnumerator LookTutorial()
        {
            Debug.Log("[Cutscene] -> LookTutorial");
            AutoMonoSingleton<HelperController>.Instance.EventListener.AddEvent(HelperEventType.TutorialPhase2);

            var total = 0f;
            while (total < 10f)
            {
                total += Mathf.Abs(CnInputManager.GetAxis("Mouse X")) * Time.deltaTime;
                total += Mathf.Abs(CnInputManager.GetAxis("Mouse Y")) * Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Each frame it slowly eases the view toward _lookTarget. It also snaps the body to face
        /// _chestPlayerPos, with the height difference removed by scaling with (1,0,1). The loop
        /// ends when IsMovementTutorComplete returns true.
        /// </summary>
        private IEnumerator MovementTutorial()
        {
            Debug.Log("[Cutscene] Movement Update");
            AutoMonoSingleton<HelperController>.Instance.EventListener.AddEvent(HelperEventType.TutorialPhase1);

            while (!IsMovementTutorComplete())
            {
                HumanoidController._targetManager.LookAt(_lookTarget.position, Time.deltaTime / 2f);
                HumanoidController.transform.forward = Vector3.Scale(_chestPlayerPos.transform.position - HumanoidController.transform.position, Vector3.one - Vector3.up);
                Debug.DrawRay(HumanoidController.transform.position, _chestPlayerPos.transform.position - HumanoidController.transform.position, Color.red);
                yield return null;
            }
        }

        /// <summary>
        /// Each frame the position moves a fraction deltaTime*3 of the remaining gap toward
        /// _chestPlayerPos, which is 5% at 60 fps. It stops once the player is within 0.1 units.
        /// </summary>
        private IEnumerator CorrectPlayerPos()
        {
            while ((HumanoidController.transform.position - _chestPlayerPos.position).magnitude > 0.1f)
            {
                HumanoidController.transform.position = Vector3.Lerp(HumanoidController.transform.position, _chestPlayerPos.position, Time.deltaTime * 3f);
                yield return null;
            }
        }

        /// <summary>
        /// Compares the squared distance to 0.1, so the phase ends within about 0.316 units of the
        /// chest spot (the square root of 0.1).
        /// </summary>
        private bool IsMovementTutorComplete()
        {
            return Vector3.SqrMagnitude(_chestPlayerPos.transform.position - HumanoidController.transform.position) < 0.1f;
        }

        private bool IsLookTutorComplete()
        {
            return !_waitForTutorComplete;
        }

        private void SetFakeCanvasState(bool isActive)
        {
            _fakeCanvas.SetActive(isActive);
        }

        /// <summary>
        /// Lerps toward 1.2, not 1, so the weight actually passes 1 in finite time; lerping
        /// straight toward 1 would only approach it. The weight is then clamped to exactly 1. For
        /// example, starting at 0 with deltaTime 0.0167, the first step reaches about 0.02.
        /// </summary>
        private IEnumerator PutHandOnChest()
        {
            while (HumanoidController.aimIk.Weight < 1f)
            {
                HumanoidController.aimIk.Weight = Mathf.Lerp(HumanoidController.aimIk.Weight, 1.2f, Time.deltaTime);
                yield return null;
            }
            HumanoidController.aimIk.Weight = 1f;
        }

        /// <summary>
        /// Lerps toward -0.2 so the weight passes 0, and copies each value into layer 1. The final
        /// frame's layer value can dip below 0 until MainCoroutine sets the layer to 0.
        /// </summary>
        private IEnumerator RemoveHandOnChest()
        {
            Debug.Log("RemoveHandOnChest");
            while (HumanoidController.aimIk.Weight > 0f)
            {
                HumanoidController.aimIk.Weight = Mathf.Lerp(HumanoidController.aimIk.Weight, -0.2f, Time.deltaTime);
                Animator.SetLayerWeight(1, HumanoidController.aimIk.Weight);
                yield return null;
            }
            HumanoidController.aimIk.Weight = 0f;

        }

        private IEnumerator OpenTutorial()
        {
            Debug.Log("[Cutscene] OpenTutorial");
            AutoMonoSingleton<HelperController>.Instance.EventListener.AddEvent(HelperEventType.TutorialPhase3);

            // Finishes only when the static _isUseClicked flag on ActionTutorialPhase3 turns true.
            yield return new WaitUntil(() => ActionTutorialPhase3._isUseClicked);
            Debug.Log("[Cutscene] OpenTutorial Finshed");
        }

        /// <summary>
        /// Order matters here. The flag and the respawn point are saved first. The pose and the
        /// target rotation are read before the character is destroyed, because afterwards they can
        /// no longer be read.
        /// </summary>
        protected void Complete()
        {
            IsDone = true;
            if (SingletonMono<GameOverManager>.HasInstance)
            {
                SingletonMono<GameOverManager>.Instance.SetRespawnPosition(HumanoidController.transform.position);
            }


            // Its z component is zeroed, and it is then given to the new player's target manager
            // so the view direction carries over.
            var targetRotation = HumanoidController._targetManager._targetRotation;
            targetRotation.z = 0f;
            var pos = HumanoidController.transform.position;
            var rot = HumanoidController.transform.rotation;
            Destroy(character);
            // The instance is cleared before Spawn. The next line reads PlayerObject.Instance
            // again, relying on Spawn to have set a new player.
            PlayerObject.Instance = null;
            SingletonMono<PlayerSpawn>.Instance.Spawn(pos, rot);
            PlayerObject.Instance.Input._controller._targetManager._targetRotation = targetRotation;
            PlayerObject.Instance.Metrics.SetDefaultStats();
            SetFakeCanvasState(false);

            if (AutoMonoSingleton<HelperController>.Instance)
            {
                AutoMonoSingleton<HelperController>.Instance.CompleteTutorial();
            }

            AnalyticsService.SendEvent("Game", "Tutorial", "4");
        }

        /// <summary>
        /// Starts an additive load only when the scene is not loaded yet. It then re-queries the
        /// scene by name each frame until it reports loaded, and then cleans the helper's tutorial
        /// state.
        /// </summary>
        private IEnumerator LoadHelper()
        {

            var helperScene = SceneManager.GetSceneByName("HelperInterface");

            if (!helperScene.isLoaded)
            {
                SceneManager.LoadSceneAsync("HelperInterface", LoadSceneMode.Additive);
            }
            while (!helperScene.isLoaded)
            {
                Debug.Log("!helperScene.isLoaded");
                yield return null;
                helperScene = SceneManager.GetSceneByName("HelperInterface");
            }
            Debug.Log("CleanTutorial");
            AutoMonoSingleton<HelperController>.Instance.CleanTutorial();
        }
        #endregion
    }
}

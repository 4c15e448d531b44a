/*
 * Drives the game through GameRun commands to check building. A piece is placed through a
 * PlacingData started from the build menu or from an inventory item's context button. Accept and
 * cancel charge or refund the inventory, and the MatrixManager grid, the database rows and save
 * and load are checked afterwards. Each test starts a fresh GameRun and enters GameScene through
 * Play with the opening cutscene marked done, then adds items with Give and reads stacks with
 * Count. Placing is read again after each step because accepting starts another piece, and
 * FoundationAndWall and Turn build the shared scenes later tests start from.
 */
using System.Linq;
using Game.BuildSystem;
using Game.BuildSystem.Matrix;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuildingTests
    {
        /// <summary>
        /// Item ids passed to Give and Count; Box is given under the name WoodenBox and placed from
        /// the inventory rather than bought through a recipe.
        /// </summary>
        const int Wood = 10000001, Stone = 10000002, Box = 14010003;

        /// <summary>To GameScene with the opening cutscene done, looking down (about 30 degrees) at the ground ahead.</summary>
        static void Play(GameRun run)
        {
            // ToMenu first so the scene load below starts from the menu; setting the static
            // NewGameCutscene.IsDone before loading makes GameScene skip the opening, as
            // CutsceneTests checks.
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            // A Mouse Y axis of -10 held for 17 frames tilts the view down, then the axis is
            // zeroed and one frame settles it; the tests that aim at the ground rely on this exact
            // tilt.
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2",
                "axis \"Mouse Y\" -10", "frames 17", "axis \"Mouse Y\" 0", "frames 1");
        }

        /// <summary>
        /// Adds a new record, and the storage may hold one item id in several stacks (45 wood makes
        /// two in CraftTests), which is why Count sums every matching record.
        /// </summary>
        static void Give(int id, string name, int count) => ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(id, name, count));
        /// <summary>
        /// Sums over all stacks with this id, giving 0 when there are none.
        /// </summary>
        static int Count(int id) => ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(r => r.Id == id).Sum(r => r.Count);
        /// <summary>
        /// Null when nothing is being placed; it is read afresh after each action because an accept
        /// starts a new piece in it.
        /// </summary>
        static PlacingData Placing => BuildController.Instance.PlacingData;

        /// <summary>A quarter turn to free ground beside what stands ahead.</summary>
        static void Turn(GameRun run) => run.Do("axis \"Mouse X\" 56.25", "frames 5", "axis \"Mouse X\" 0", "seconds 0.5");

        /// <summary>The build menu's recipe: 1 foundation, 2 wall, 3 box.</summary>
        static void Pick(GameRun run, int recipe) => run.Do("click BuildButton", "frames 1", "click BuildRecipe#" + recipe, "seconds 0.5");

        /// <summary>A foundation on the ground ahead and a wall on its near edge, both accepted (the next piece each
        /// accept starts is cancelled).</summary>
        static (BuildData foundation, BuildObject wall) FoundationAndWall(GameRun run)
        {
            // 40 wood covers the foundation (10) and the wall (6) plus the next piece each accept
            // pays for, which the cancels refund: 40 - 10 - 6 leaves 24.
            Give(Wood, "Wood", 40);
            Pick(run, 1);
            // Taken before accept, because afterwards Placing holds the next foundation and this
            // object is the one that stays placed.
            var foundation = (BuildData)Placing.BuildObject;
            // Accept places the foundation and starts another one; cancel despawns that one and
            // refunds its 10 wood.
            run.Do("click AcceptButton", "click CancelButton");
            Pick(run, 2);
            var wall = Placing.BuildObject;
            run.Do("click AcceptButton", "click CancelButton", "frames 1");
            return (foundation, wall);
        }

        /// <summary>Saved places keep three decimals.</summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

        /// <summary>
        /// Index of the piece inside the Elements of the grid whose id it carries; the foundation's
        /// cell reads (0,0,0) alone but (0,0,1) once a wall joins, so a cell is only meaningful at
        /// the moment it is read.
        /// </summary>
        static Vector3Int Cell(BuildObject piece) =>
            MatrixManager.Instance.FindMatrixById(piece.MatrixId).Elements.FindIndex(piece);

        [Fact]
        public void BuildMenu_ListsTheBench6RecipesWithHaveOverNeed_AndARecipePaysAndSpawnsItsPiece()
        {
            using var run = new GameRun();
            Play(run);
            // With no wood the foundation recipe is refused: nothing is placed and a tip explains
            // why.
            Pick(run, 1);
            Assert.Null(Placing);
            // The tip is checked only after two frames have run.
            Assert.Contains("TipText \"Not enough resources.\"", run.Do("frames 2", "dump Tips"));

            Give(Wood, "Wood", 40);
            // The menu is closed and reopened so its rows are rebuilt with the new 40 wood, each
            // showing have over need.
            var menu = run.Do("click BuildMenu/CloseButton", "click BuildButton", "frames 1", "dump BuildMenu");
            Assert.Contains("Text \"Wooden Foundation\"", menu);
            Assert.Contains("Text \"40/10\"", menu);
            Assert.Contains("Text \"Wooden Wall\"", menu);
            Assert.Contains("Text \"40/6\"", menu);

            // The unnumbered recipe click places the foundation, and its cost is paid at once,
            // before any accept: 40 - 10 = 30.
            run.Do("click BuildRecipe", "seconds 0.5");
            Assert.Equal(30, Count(Wood));
            Assert.Equal(14010001, Placing.CraftPivot.ResultId);
            Assert.Equal("WoodenFoundation", Placing.BuildObject.name);
            // Choosing a recipe closes the build menu and brings up the build panel with its
            // accept button.
            var screen = run.Do("dump");
            Assert.DoesNotContain("BuildMenu", screen);
            Assert.Contains("AcceptButton", run.Do("dump BuildPanel"));
        }

        [Fact]
        public void ContextMenuBuild_PlacesAFreeBox_ChargedOnAccept_WithARowUntilItIsDestroyed()
        {
            using var run = new GameRun();
            Play(run);
            Give(Box, "WoodenBox", 2);
            // The context button on the first slot starts placing the box item itself; unlike a
            // recipe nothing is taken yet, so both boxes remain.
            run.Do("click InventoryButton", "click InventorySlot#1", "click ContextButton", "seconds 0.5");
            Assert.Equal(Box, Placing.ItemRecord.Id);
            Assert.Equal(2, Count(Box));

            var first = Placing.BuildObject;
            // Accept takes one box, writes one SerialObject row for the free-standing piece and
            // starts placing another box.
            run.Do("click AcceptButton", "seconds 0.5");
            Assert.Equal(1, Count(Box));
            var row = DataBaseManager.GameDataBase.Table<SerialObject>().Single();
            Assert.Equal("WoodenBox", row.ObjectId);
            // The row's position only matches within 0.01 because saved places keep three
            // decimals.
            Near(first.transform.position, row.ParsedPosition);
            Assert.NotSame(first, Placing.BuildObject);

            // Turned so the second box lands on free ground instead of on the first.
            Turn(run);
            // The last box is spent, and with none left no new piece starts: Placing is null and
            // two rows exist.
            run.Do("click AcceptButton", "seconds 0.5");
            Assert.Equal(0, Count(Box));
            Assert.Null(Placing);
            Assert.Equal(2, DataBaseManager.GameDataBase.Table<SerialObject>().Count);

            // Destroying a placed box through its DestroyableObject deletes its row, leaving one.
            run.Do("call WoodenBox DestroyableObject GameDestroy", "frames 1");
            Assert.Single(DataBaseManager.GameDataBase.Table<SerialObject>());
        }

        [Fact]
        public void ContextMenuBuild_WhileACraftedPieceIsPlaced_RefundsItsRecipe()
        {
            using var run = new GameRun();
            Play(run);
            Give(Box, "WoodenBox", 1);
            Give(Wood, "Wood", 40);
            // Picking the wall pays 6 wood, leaving 34 of 40.
            Pick(run, 2);
            Assert.Equal(34, Count(Wood));
            // Starting a context-menu placement while the wall is being placed replaces it and
            // refunds its 6 wood, back to 40.
            run.Do("click InventoryButton", "click InventorySlot#1", "click ContextButton", "seconds 0.5");
            Assert.Equal(Box, Placing.ItemRecord.Id);
            Assert.Equal(40, Count(Wood));
        }

        [Fact]
        public void CraftedFoundation_FromTheCraftingTable_IsBuiltFromTheContextMenu()
        {
            using var run = new GameRun();
            Play(run);
            Give(Wood, "Wood", 10);
            // Workbench recipe slot 4 is crafted from the 10 wood given here, then taken into the
            // inventory.
            run.Do("call Workbench WorkbenchInteractable Use", "frames 1", "click Recipes/RecipeSlot#4", "frames 1", "click StartButton", "frames 1");
            // Crafts run on the real clock, so real time has to pass here rather than frames
            // before the take button appears.
            System.Threading.Thread.Sleep(1500);
            run.Do("frames 2", "click TakePanel/TakeButton", "click CraftingMenu/CloseButton", "frames 1");
            // The crafted foundation arrives as an inventory item whose id is the ResultId of the
            // foundation recipe's CraftPivot in the first test.
            Assert.Equal(1, Count(14010001));
            // Placing the single item and accepting uses it up, so no further piece starts and
            // Placing is null.
            run.Do("click InventoryButton", "click InventorySlot#1", "click ContextButton", "seconds 0.5", "click AcceptButton", "seconds 0.5");
            Assert.Equal(0, Count(14010001));
            Assert.Null(Placing);
            Assert.NotNull(GameObject.Find("WoodenFoundation"));
        }

        [Fact]
        public void Aim_AWallIsRefusedOnTheBareGround_AFoundationSitsOnIt_AndTheWallSnapsToAFreeDot()
        {
            using var run = new GameRun();
            Play(run);
            Give(Wood, "Wood", 40);
            // With no foundation under the aim the wall is in the Error state; accept only shows a
            // tip and leaves the piece in placement.
            Pick(run, 2);
            Assert.Equal(BuildState.Error, Placing.BuildState);
            Assert.Contains("TipText \"You can't build here.\"", run.Do("click AcceptButton", "frames 2", "dump Tips"));
            Assert.NotNull(Placing);
            run.Do("click CancelButton");

            Pick(run, 1);
            var camera = Camera.main.transform;
            Assert.Equal(BuildState.Active, Placing.BuildState);
            // The foundation stands exactly where a ray of at most 15 units from the camera hits
            // the ground, so the tilt set by Play must reach the ground within that range.
            Assert.True(Physics.Raycast(camera.position, camera.forward, out var ground, 15f));
            Assert.Equal(ground.point, Placing.BuildObject.transform.position);
            var foundation = (BuildData)Placing.BuildObject;
            run.Do("click AcceptButton", "click CancelButton");

            Pick(run, 2);
            Assert.Equal(BuildState.Active, Placing.BuildState);
            // Over a foundation the wall snaps: the foundation becomes its connection root, the
            // dot named Wall-Z is chosen and the piece stands at that dot's position.
            Assert.Same(foundation, Placing.ConnectionRoot);
            Assert.Equal("Wall-Z", Placing.ConnectionDot.Name);
            Assert.Equal(PlacingData.DotPosition(foundation, Placing.ConnectionDot), Placing.BuildObject.transform.position);
            run.Do("click AcceptButton", "seconds 0.5");
            // Once the accepted wall occupies Wall-Z, the next wall snaps to a different dot.
            Assert.NotEqual("Wall-Z", Placing.ConnectionDot.Name);
        }

        [Fact]
        public void Aim_AFoundationIsRefusedOnAnotherFoundationAndOnTheRock()
        {
            using var run = new GameRun();
            Play(run);
            Give(Wood, "Wood", 20);
            Pick(run, 1);
            run.Do("click AcceptButton", "seconds 0.5");
            // A second foundation aimed onto the first is refused, so there is still only one
            // grid.
            Assert.Contains("TipText \"You can't build here.\"", run.Do("click AcceptButton", "frames 2", "dump Tips"));
            Assert.Single(MatrixManager.Instance.MatrixList);

            // Turns left and raises the view onto the rock; a foundation there is in Error as
            // well, and accept adds no grid.
            run.Do("axis \"Mouse X\" -43.1", "frames 5", "axis \"Mouse X\" 0", "axis \"Mouse Y\" 10", "frames 14", "axis \"Mouse Y\" 0", "seconds 0.5");
            Assert.Equal(BuildState.Error, Placing.BuildState);
            run.Do("click AcceptButton", "frames 2");
            Assert.Single(MatrixManager.Instance.MatrixList);
        }

        [Fact]
        public void Rotate_TurnsTheSnappedWallByTheStepOfItsType()
        {
            using var run = new GameRun();
            Play(run);
            FoundationAndWall(run);
            Pick(run, 2);
            var wall = Placing.BuildObject.transform;
            var start = wall.eulerAngles.y;
            // Each rotate click turns the snapped wall 90 degrees; Mathf.Repeat wraps the expected
            // yaw into 0 to 360, so a start of 270 expects 0 after one click, compared to two
            // decimals.
            run.Do("click RotateButton", "seconds 0.2");
            Assert.Equal(Mathf.Repeat(start + 90f, 360f), wall.eulerAngles.y, 2);
            run.Do("click RotateButton", "seconds 0.2");
            Assert.Equal(Mathf.Repeat(start + 180f, 360f), wall.eulerAngles.y, 2);
        }

        [Fact]
        public void Accept_StartsAGrid_PlaysTheSound_AndGoesOnWhileTheResourcesLast()
        {
            using var run = new GameRun();
            Play(run);
            Give(Wood, "Wood", 20);
            Pick(run, 1);
            var foundation = Placing.BuildObject;
            run.Do("click AcceptButton", "seconds 0.5");
            // The first accepted foundation starts a new grid and sits in its origin cell.
            Assert.Equal(new Vector3Int(0, 0, 0), Cell(foundation));
            // Accept plays the Build clip through the player's attack audio source and logs a
            // Builded analytics event named after the piece.
            Assert.Equal("Build", PlayerObject.Instance.Attack.AudioSource.lastOneShot.name);
            Assert.Contains(DevToDev.Analytics.Events, e => e.ToString() == "Builded {WoodenFoundation=}");
            Assert.NotSame(foundation, Placing.BuildObject);
            // 20 wood: 10 for the placed foundation and 10 for the next one accept started,
            // leaving 0.
            Assert.Equal(0, Count(Wood));

            // Cancel refunds that next foundation's 10 wood, and the wall then costs 6, leaving 4;
            // that is too little for another wall, so after accept Placing is null.
            run.Do("click CancelButton", "click BuildButton", "frames 1", "click BuildRecipe#2", "seconds 0.5", "click AcceptButton", "seconds 0.5");
            // Flattens the grid's three nested levels to pick the only piece that is not the
            // foundation.
            var wall = MatrixManager.Instance.MatrixList.Single().Elements.SelectMany(x => x).SelectMany(x => x).Single(x => x != null && x != foundation);
            Assert.Equal(foundation.MatrixId, wall.MatrixId);
            // The wall joins the foundation's grid in cell (0,1,0), and the foundation's cell now
            // reads (0,0,1).
            Assert.Equal(new Vector3Int(0, 1, 0), Cell(wall));
            Assert.Equal(new Vector3Int(0, 0, 1), Cell(foundation));
            Assert.Null(Placing);
            // With placement over, the regular controls panel is back.
            Assert.Contains("ControllsPanel", run.Do("dump Controls"));
        }

        [Fact]
        public void Cancel_DespawnsThePiece_AndRefundsItsRecipe()
        {
            using var run = new GameRun();
            Play(run);
            Give(Wood, "Wood", 40);
            Pick(run, 2);
            var piece = Placing.BuildObject;
            Assert.Equal(34, Count(Wood));
            // Cancel pays back the wall's 6 wood, ends placement and deactivates the piece rather
            // than destroying its object.
            run.Do("click CancelButton", "frames 1");
            Assert.Equal(40, Count(Wood));
            Assert.Null(Placing);
            Assert.False(piece.gameObject.activeSelf);
            Assert.DoesNotContain("BuildPanel", run.Do("dump Controls"));
        }

        [Fact]
        public void Destroy_RemovesTheFoundationFromItsGridAndRows_AndTheWallItHeldDrops()
        {
            using var run = new GameRun();
            Play(run);
            var (foundation, wall) = FoundationAndWall(run);
            run.Do("call SaveController SaveController SaveAll 1");
            // After a save each grid piece has a MatrixData row, two here for the foundation and
            // the wall.
            Assert.Equal(2, DataBaseManager.GameDataBase.Table<MatrixData>().Count);
            var height = wall.transform.position.y;
            var grid = MatrixManager.Instance.FindMatrixById(foundation.MatrixId);

            // Destroying the foundation deactivates it and clears it from the grid and from the
            // rows. The wall it held drops by one grid height (WORLD_SIZE_Y) and leaves the grid
            // too, though its row stays.
            run.Do("call WoodenFoundation DestroyableObject GameDestroy", "frames 1");
            Assert.False(foundation.gameObject.activeSelf);
            Assert.Empty(grid.Elements.FindIndexes<BuildObject>(foundation));
            Assert.Equal("WoodenWall", DataBaseManager.GameDataBase.Table<MatrixData>().Single().ObjectId);
            Assert.Equal(height - MatrixManager.WORLD_SIZE_Y, wall.transform.position.y, 3);
            Assert.Empty(grid.Elements.FindIndexes(wall));
        }

        [Fact]
        public void Upgrade_ShowsOwnedOverNeeded_AndReplacesTheWallByItsUpgradeInItsCell()
        {
            using var run = new GameRun();
            Play(run);
            var (foundation, wall) = FoundationAndWall(run);
            var cell = Cell(wall);
            Give(Stone, "Stone", 3);
            var panel = run.Do("call WoodenWall BuildingUpgradeInteractable Use", "frames 1", "dump UpgradePanel");
            // The upgrade needs 5 stone, so with 3 the panel shows 3/5 and offers no upgrade
            // button.
            Assert.Contains("Text \"3/5\"", panel);
            Assert.DoesNotContain("UpgradeButton", panel);

            Give(Stone, "Stone", 4);
            // The panel is closed and the wall used again so the panel is rebuilt showing 3 + 4 =
            // 7 stone.
            run.Do("click UpgradePanel/CloseButton", "call WoodenWall BuildingUpgradeInteractable Use", "frames 1");
            Assert.Contains("Text \"7/5\"", run.Do("dump UpgradePanel"));
            // Upgrading puts a StoneWall at the old wall's position and cell, deactivates the old
            // wall, takes 5 stone (7 - 5 = 2) and closes the panel.
            run.Do("click UpgradeButton", "frames 1");
            var stone = GameObject.Find("StoneWall").GetComponent<BuildObject>();
            Assert.Equal(wall.transform.position, stone.transform.position);
            Assert.Equal(cell, Cell(stone));
            Assert.False(wall.gameObject.activeSelf);
            Assert.Equal(2, Count(Stone));
            Assert.DoesNotContain("UpgradePanel", run.Do("dump BuildingUpgrade"));
        }

        [Fact]
        public void SaveAndLoad_RebuildsTheGridAndTheFreePieces_AfterANewStart()
        {
            using var run = new GameRun();
            Play(run);
            var (foundation, wall) = FoundationAndWall(run);
            Turn(run);
            // Turned away from the grid, recipe 3 places a free box; accept then cancel leaves
            // only that box before SaveAll writes it along with the grid.
            Pick(run, 3);
            var box = Placing.BuildObject.transform.position;
            run.Do("click AcceptButton", "click CancelButton", "call SaveController SaveController SaveAll 1");
            var (f, w) = (foundation.transform.position, wall.transform.position);

            // Everything checked after the restart comes back from the save, compared within the
            // three-decimal rounding.
            run.Restart();
            Play(run);
            var pieces = Object.FindObjectsOfType<BuildObject>();
            var loaded = pieces.Single(x => x.name == "WoodenFoundation");
            Near(f, loaded.transform.position);
            Near(w, pieces.Single(x => x.name == "WoodenWall").transform.position);
            Near(box, pieces.Single(x => x.name == "WoodenBox").transform.position);
            // The loaded wall is back in its saved cell, and the loaded foundation's BuildCollider
            // is switched on.
            Assert.Equal(new Vector3Int(0, 1, 0), Cell(pieces.Single(x => x.name == "WoodenWall")));
            Assert.True(loaded.BuildCollider.enabled);
        }
    }
}

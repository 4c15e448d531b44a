/*
 * Builds the table of extra scenes that load with each main scene. MenuScene always links Weather
 * and GlobalMap. GameScene links Weather, GlobalMap and UseManager, and in test mode it also links
 * each of four optional scenes that is present in the build. Without attached Referencies it logs
 * a warning and returns null instead of a table.
 */
using Game.GameSetups;
using UnityEngine;

namespace Systems.SceneLoader
{
    public class SceneLoaderReferenciesInstaller : AbstractReferenciesInstaller
    {
        protected override ReferenciesData[] Initialize()
        {
            if (!Referencies)
            {
                Debug.LogWarning($"ReferenciesInstaller : No Attached");
                return null;
            }

            var game = new ReferenciesData("GameScene", new[] { "Weather", "GlobalMap", "UseManager"});

            if (GlobalGameManager.IS_TEST)
            {

                // CanStreamedLevelBeLoaded checks whether the scene can be loaded from the build,
                // so a missing optional scene is logged and left out instead of being linked.
                if (Application.CanStreamedLevelBeLoaded("Monsters_AI"))
                {
                    game.Linked.Add("Monsters_AI");
                }
                else {
                    Debug.LogError("Scene Reference is missing. Monsters_AI");
                }

                if (Application.CanStreamedLevelBeLoaded("Animals_AI"))
                {
                    game.Linked.Add("Animals_AI");
                }
                else
                {
                    Debug.LogError("Scene Reference is missing. Animals_AI");
                }

                if (Application.CanStreamedLevelBeLoaded("BuildObjects"))
                {
                    game.Linked.Add("BuildObjects");
                }
                else
                {
                    Debug.LogError("Scene Reference is missing.BuildObjects");
                }

                if (Application.CanStreamedLevelBeLoaded("AdminScene"))
                {
                    game.Linked.Add("AdminScene");
                }
                else
                {
                    Debug.LogError("Scene Reference is missing.AdminScene");
                }
            }

            // Example: in a non-test build GameScene links three scenes, and in test mode with all
            // four optional scenes present it links seven.
            return new[] { new ReferenciesData("MenuScene", new[] { "Weather", "GlobalMap" }), game };
        }
    }
}

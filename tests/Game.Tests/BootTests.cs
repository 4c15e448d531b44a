/*
 * Tests of the start-up path, each stepping a fresh GameRun frame by frame. Nothing advances until
 * ServerManager.Initialize is called with slot 1. After that come the privacy and bundle panels,
 * the balance download into the run's data folder, and, after the consent click, the menu. The
 * download tests alter the shipped BalanceConfig.txt in StreamingAssets and restore it in finally.
 * Those files are shared with every other test that runs at the same time.
 */
using System.IO;
using Game.DataBase;
using Patterns.Bundles_Downloader;
using Patterns.Bundles_Downloader.AssetBundleManager;
using Patterns.Portable.SQLiteDatabase;
using Patterns.SaveSystems;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        static string Streaming(string file) => Path.Combine(Application.streamingAssetsPath, file);

        [Fact]
        public void Boot_WaitsForTheSlotThenShowsPrivacyAndBundlePanels()
        {
            using var run = new GameRun();
            // Ten frames without Initialize show no privacy panel and no copied balance database,
            // so start-up waits for the slot.
            run.Do("frames 10");
            Assert.False(GameObject.Find("PrivacyPolicy"));
            Assert.False(File.Exists(Path.Combine(run.DataDir, "BalanceUltimate.db")));

            // Initialize with 1 sets the global save slot to 1; two frames later both panels
            // exist.
            run.Do("call ServerManager ServerManager Initialize 1", "frames 2");
            Assert.Equal(1, SaveController.GlobalSaveId);
            Assert.True(ServerManager.IsInited);
            Assert.True(GameObject.Find("PrivacyPolicy"));
            Assert.True(GameObject.Find("BundleManager"));
        }

        [Fact]
        public void BalanceDownload_CopiesEachListedFileByteForByteAndStoresTheVersion()
        {
            using var run = new GameRun();
            run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 8");
            var copy = Path.Combine(run.DataDir, "BalanceUltimate.db");
            // The copy must match the shipped database byte for byte, and the stored version must
            // equal the one in the shipped config, which is 3.
            Assert.Equal(File.ReadAllBytes(Streaming("BalanceUltimate.db")), File.ReadAllBytes(copy));
            Assert.Equal(3, BalanceLoader.CachedVersion);
            Assert.True(Object.FindObjectOfType<BalanceLoader>().IsFinished);
            Assert.True(DataBaseManager.BalanceDataBase.IsTableExist<UltimateData>());
        }

        [Fact]
        public void BalanceDownload_WithTheVersionCachedDownloadsNothingAgain()
        {
            using var run = new GameRun();
            run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 8");
            var copy = Path.Combine(run.DataDir, "BalanceUltimate.db");
            // The copy is overwritten with a marker, so if the text is still there after the
            // restart, nothing was downloaded again once the version was cached.
            File.WriteAllText(copy, "cached");

            run.Restart();
            run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 8");
            Assert.Equal("cached", File.ReadAllText(copy));
            Assert.True(Object.FindObjectOfType<BalanceLoader>().IsFinished);
        }

        [Fact]
        public void BalanceDownload_WithNoConfigAnywhereShowsConfigNotReceivedAndRetries()
        {
            var config = Streaming("BalanceConfig.txt");
            // With the config moved aside, the loader shows its error and keeps retrying. Moving
            // it back inside the try lets the retry succeed within ten seconds, and the check in
            // finally restores the file only if an assertion stopped the test first.
            File.Move(config, config + ".off");
            try
            {
                using var run = new GameRun();
                run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 1");
                Assert.Contains("\"Config not recived!\"", run.Do("dump UpdateData"));
                Assert.False(Object.FindObjectOfType<BalanceLoader>().IsFinished);

                File.Move(config + ".off", config);
                run.Do("seconds 10");
                Assert.True(Object.FindObjectOfType<BalanceLoader>().IsFinished);
            }
            finally
            {
                if (File.Exists(config + ".off")) File.Move(config + ".off", config);
            }
        }

        [Fact]
        public void BalanceDownload_WithAListedFileMissingStoresNoVersionAndRetries()
        {
            var config = Streaming("BalanceConfig.txt");
            var shipped = File.ReadAllText(config);
            // A second entry naming a file that does not exist is added to the list, so the
            // download can't complete; the version stays at -1 and the loader unfinished, and
            // finally writes the shipped text back.
            File.WriteAllText(config, shipped.Replace("\"BalanceUltimate.db\"", "\"BalanceUltimate.db\",\"Missing.db\""));
            try
            {
                using var run = new GameRun();
                run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 8");
                Assert.Equal(-1, BalanceLoader.CachedVersion);
                Assert.False(Object.FindObjectOfType<BalanceLoader>().IsFinished);
            }
            finally { File.WriteAllText(config, shipped); }
        }

        [Fact]
        public void Bundles_TheShippedManifestListsNoneSoTheWaitEndsOnceRead()
        {
            using var run = new GameRun();
            // The shipped manifest lists no bundles, so once it has been read the bundle manager
            // reports success with nothing downloaded.
            run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "seconds 10");
            var loader = Object.FindObjectOfType<BundlesLoader>();
            Assert.True(loader.Connected);
            Assert.True(loader.ManifestInited);
            Assert.True(AssetBundleManager.IsDownloadedAndSucsessfull);
        }

        [Fact]
        public void Menu_LoadsOnlyAfterTheSlotAndConsent()
        {
            using var run = new GameRun();
            run.Do("seconds 1");
            // Before the slot is set, run.Do fails with an ArgumentException when asked to click
            // AgreeButton, and the menu stays unloaded.
            Assert.Throws<System.ArgumentException>(() => run.Do("click AgreeButton"));
            Assert.False(GameRun.Loaded("MenuScene"));

            run.Do("call ServerManager ServerManager Initialize 1", "seconds 10");
            // Ten seconds after Initialize the menu still waits for consent, and only the click
            // loads it together with Weather and GlobalMap.
            Assert.False(GameRun.Loaded("MenuScene"));

            run.Do("click AgreeButton", "seconds 1");
            Assert.True(GameRun.Loaded("MenuScene"));
            Assert.True(GameRun.Loaded("Weather"));
            Assert.True(GameRun.Loaded("GlobalMap"));
        }

        [Fact]
        public void IntoTheGame_GameSceneLoadsWithItsScenesAndTheSlotDatabase()
        {
            using var run = new GameRun();
            run.ToMenu();
            // Loading GameScene in Single mode from the menu brings in GameScene with Weather,
            // GlobalMap and UseManager and unloads the menu.
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 1");
            foreach (var scene in new[] { "GameScene", "Weather", "GlobalMap", "UseManager" })
                Assert.True(GameRun.Loaded(scene), scene);
            Assert.False(GameRun.Loaded("MenuScene"));
            Assert.Contains("[scene GameScene]", run.Do("dump"));
            // The slot database file is named with the slot id 1 in front, and its key-value table
            // exists once the game scene is up.
            Assert.True(File.Exists(Path.Combine(run.DataDir, "1AndroidGameUltimate.db")));
            Assert.True(DataBaseManager.GameDataBase.IsTableExist<UltimateKeyValue>());
        }
    }
}

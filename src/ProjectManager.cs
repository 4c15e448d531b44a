/*
 * Drives startup as a coroutine that waits for each service in sequence before opening the menu.
 * Only the first UI controller is visible until ServerManager reports it is ready. The privacy and
 * bundle UIs then appear, and the optional balance and bundle loaders are started and awaited in
 * turn. The coroutine then waits for bundle downloads and for privacy agreement, and loads the
 * menu scene only if the game scene is not already loaded.
 */
using UnityEngine;
using System.Collections;
using Systems.SceneLoader;
using UnityEngine.SceneManagement;
using Patterns.Portable.Singletons;

using Patterns.Portable.UI.UIController;
using Patterns.Bundles_Downloader;
using Patterns.Bundles_Downloader.AssetBundleManager;

public class ProjectManager : SingletonMono<ProjectManager> {    
    public UIController _controller1;
    public PrivacyPolicyUIController _privacyController;
    public BalanceLoader _loader1;
    public BundlesLoader _loader2;
    public BundleManagerUIController _UiController;

    public IEnumerator Start () {
        _privacyController.SetActive(false);
        _UiController.SetActive(false);
        _controller1.SetActive(true);

        while (!ServerManager.IsInited) {
            yield return null;
        }
        _privacyController.SetActive(true);
        _UiController.SetActive(true);

        if (_loader1 != null) {
            _loader1.CallInitialize();
            while (!_loader1.IsFinished) {
                yield return null;
            }
        }

        if (_loader2 != null) {
            _loader2.CallInitialize();
            // The bundle loader must connect, and then have its manifest ready, before bundle
            // downloads are checked.
            while (!_loader2.Connected) {
                yield return null;
            }
            while (!_loader2.ManifestInited) {
                yield return null;
            }
        }
        while (!AssetBundleManager.IsDownloadedAndSucsessfull) {
            yield return null;
        }

        while (!_privacyController.Agreed) {
            yield return null;
        }

        if (!SceneManager.GetSceneByName("GameScene").isLoaded) {
            StartCoroutine(SceneLoader.Loading("MenuScene"));
        }       
    }
}

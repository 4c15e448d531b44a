using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Patterns.Bundles_Downloader.AssetBundleManager
{
    /// <summary>
    /// One bundle of the manifest: its file name and the scenes it holds.
    /// </summary>
    [Serializable]
    public class BundleInfo
    {
        public string name;
        public string[] scenes;
    }

    /// <summary>
    /// The bundle manifest served beside the balance config.
    /// </summary>
    [Serializable]
    public class BundlesManifest
    {
        public int version;
        public BundleInfo[] bundles;
    }

    /// <summary>
    /// Keeps the manifest in use and which of its bundles are downloaded into
    /// persistentDataPath/Bundles. The download counts as successful once every listed bundle is
    /// there, so a manifest listing none succeeds as soon as it is set.
    /// </summary>
    public static class AssetBundleManager
    {
        public const string BUNDLES_FOLDER = "Bundles";

        private static readonly HashSet<string> _downloaded = new HashSet<string>();

        public static BundlesManifest Manifest { get; private set; }

        public static bool IsDownloadedAndSucsessfull { get; private set; }

        public static string BundlesPath => Application.persistentDataPath + "/" + BUNDLES_FOLDER + "/";

        public static IEnumerable<BundleInfo> Bundles =>
            Manifest != null && Manifest.bundles != null ? Manifest.bundles.Where(b => b != null && !string.IsNullOrEmpty(b.name)) : Enumerable.Empty<BundleInfo>();

        public static void SetManifest(BundlesManifest manifest)
        {
            Manifest = manifest;
            _downloaded.Clear();
            UpdateState();
        }

        public static string GetBundlePath(string bundleName)
        {
            return BundlesPath + bundleName;
        }

        public static bool IsDownloaded(string bundleName)
        {
            return _downloaded.Contains(bundleName);
        }

        /// <summary>
        /// Records that the bundle file is in place.
        /// </summary>
        public static void MarkDownloaded(string bundleName)
        {
            if (File.Exists(GetBundlePath(bundleName)))
                _downloaded.Add(bundleName);
            UpdateState();
        }

        /// <summary>
        /// The downloaded bundle that holds the scene, or null.
        /// </summary>
        public static BundleInfo FindSceneBundle(string sceneName)
        {
            return Bundles.FirstOrDefault(b => IsDownloaded(b.name) && b.scenes != null && b.scenes.Contains(sceneName));
        }

        private static void UpdateState()
        {
            IsDownloadedAndSucsessfull = Manifest != null && Bundles.All(b => _downloaded.Contains(b.name));
        }
    }
}

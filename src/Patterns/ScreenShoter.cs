/*
 * Writes PNG screenshots to the persistent data folder, triggered by context-menu commands. One
 * coroutine captures each listed object in turn, either by instantiating a prefab asset or by
 * leaving only that scene object active. Another coroutine turns this object through six rotations
 * and shoots one cube-map face per second. Both coroutines share one handle, so starting either
 * stops the one already running. TakeScreen takes a single shot and numbers its files with a
 * counter.
 */
using UnityEngine;
using System.Collections;

namespace Patterns {
    public class ScreenShoter : MonoBehaviour {
               
        public GameObject[] ObjectsToCapture;

        public Vector3 Rotation;

        private IEnumerator _capture;

        public enum PathVariants { StreamingAssets, PersistentDataPath }

        public string Path;

        [SerializeField] private int superSize = 4;

        /// <summary>
        /// Counter appended to TakeScreen file names; it starts at zero each session, so numbering
        /// restarts.
        /// </summary>
        private int i;

        public const string CUBEMAP_KEY = "/";

        public string CubemapName = "Cubemap";

        public string[] CubeMpsNames = { "Z+", "X+", "Z-", "X-", "Y+", "Y-" };

        /// <summary>
        /// Paired with CubeMpsNames by index, so this array must be at least as long as the names
        /// array.
        /// </summary>
        public Vector3[] Rotations = { Vector3.zero, Vector3.up * 90, Vector3.up * 180, Vector3.up * 270, Vector3.right * 270, Vector3.right * 90 };

        [ContextMenu("Start Capture")]
        public void StartCapture() {
            if (_capture != null) {
                StopCoroutine(_capture);
            }

            _capture = CaptureObjects();
            StartCoroutine(_capture);
        }

        private IEnumerator CaptureObjects() {
            Debug.Log("Start Capture");
            GameObject temp = null;
            foreach (var obj in ObjectsToCapture) {

                if (obj == null) {
                    Debug.LogError("[ScreenShoter] NULL REF");
                    continue;
                }
                // A prefab asset has no scene, so it is instantiated at the origin with the
                // Rotation field. A scene object is instead made the only active one in the list.
                if (string.IsNullOrEmpty(obj.scene.name)) {
                    temp = Instantiate(obj, Vector3.zero, Quaternion.Euler(Rotation));
                } else {
                    SetActiveObject(obj);
                }
                // One frame passes before the shot so the newly shown object is rendered, and
                // another passes after it so the shot is taken before a temporary copy is
                // destroyed.
                yield return null;

                // Uses a fixed scale factor of 10 instead of superSize, and names the file after
                // the object.
                ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/" + obj.name + ".PNG", 10);
                yield return null;
                if (temp != null) {
                    Destroy(temp);
                }
            }
            Debug.Log("Capture Finished: " + Application.persistentDataPath);
        }
        private void SetActiveObject(GameObject go) {
            foreach (var o in ObjectsToCapture) {
                if (o == null) continue;
                // Objects not being captured are deactivated, so the scene object stays the only
                // visible one until the next capture.
                o.SetActive(o == go);
            }
        }
        [ContextMenu("Take Screen")]
        public void TakeScreen() {
            string path = Application.persistentDataPath + "/Screen" + i + ".PNG";
            ScreenCapture.CaptureScreenshot(path, superSize);
            i++;
            Debug.Log(Application.persistentDataPath);
        }

        [ContextMenu("Take CubeMap")]
        public void TakeCubeMap() {
            if (_capture != null) {
                StopCoroutine(_capture);
            }
            _capture = CubemapCapture();
            StartCoroutine(_capture);
        }

        private IEnumerator CubemapCapture() {
            for (int index = 0; index < CubeMpsNames.Length; index++) {
                string name = CubeMpsNames[index];
                transform.rotation = Quaternion.Euler(Rotations[index]);
                // The path combines the face index, the cube-map name, the face name and the text
                // of the applied rotation.
                string path = Application.persistentDataPath + "/" + index + CubemapName + name + transform.rotation + ".PNG";
                ScreenCapture.CaptureScreenshot(path, superSize);
                // A one-second gap separates the faces.
                yield return new WaitForSeconds(1f);

                Debug.Log("TakeCubeMap :" + path);
            }
        }


    }


}

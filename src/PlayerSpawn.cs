/*
 * Spawns the player prefab when the scene starts, unless a player already exists. If the new-game
 * cutscene has not finished, it loads that cutscene additively and spawns nothing here. Otherwise
 * it restores the saved position, or falls back to the spawner's own transform.
 */
using UnityEngine;
using Game.Cutscene.Cutscene.Custom;
using Game.Player;
using Patterns;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.Portable.Singletons;
using Systems.SceneLoader;
using UnityEngine.SceneManagement;

public class PlayerSpawn : SingletonMono<PlayerSpawn>
{
    [SerializeField] private GameObject _prefab;

    void Start()
    {
        if (PlayerObject.HasInstance)
        {
            Debug.LogError("Person Exist");
            return;
        }

        if (!NewGameCutscene.IsDone)
        {
            SceneLoader.Instance.LoadSceneAsync("NewGameCutscene", LoadSceneMode.Additive);
        }
        else
        {
            Vector3 lastPos = DataBasePrefs.GetKey<string>("PlayerPosition").ToVector();
            // A zero vector counts as no saved position. The rotation always comes from the
            // spawner.
            if (lastPos != Vector3.zero)
            {
                Spawn(lastPos, transform.rotation);
            }
            else
            {
                Debug.LogWarning("[PlayerSpawn] Spawn Default Position");
                Spawn(transform.position, transform.rotation);
            }
        }
    }

    [ContextMenu("SpawnPlayer")]
    public Transform Spawn(Vector3 position, Quaternion rotation)
    {
        var obj = Instantiate(_prefab, position, rotation) as GameObject;
        // Moves the player into the scene named "GameScene", whichever scene holds the spawner.
        SceneManager.MoveGameObjectToScene(obj, SceneManager.GetSceneByName("GameScene"));
        return obj.transform;
    }
}

/*
 * Finds a prefab in the assigned list by exact name. It returns the first match, or null when
 * nothing matches or the name is empty.
 */
using UnityEngine;
using System.Linq;

using SciptableObjects.SerializableList;
using Patterns.Portable.Singletons;

public class PrefabsManager : SingletonMono<PrefabsManager> {
    public GameObjectList PrefabsList;

	public PrefabsManager () {
		
	}

    public GameObject GetPrefab(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            Debug.LogWarning("[PrefabsManager]::GetPrefab::No Prefab " + prefabName);
            return null;
        }

        return PrefabsList.Modules.FirstOrDefault(x => x.name == prefabName);
    }
}

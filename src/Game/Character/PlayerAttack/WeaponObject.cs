/*
 * Holds a weapon's projectile spawn point and a flicker effect: Flicker turns go by a random 0–180
 * degrees about its Z axis, shows it for 0.05 seconds using the reused wait object, then hides it,
 * or ends at once when go is unset.
 */
using UnityEngine;
using System.Collections;

namespace Game.Character.PlayerAttack
{
    public class WeaponObject : MonoBehaviour
    {
        public Transform ShellSpawnDot;

        [Header("Flicker")]
        public GameObject go;
        WaitForSeconds wait = new WaitForSeconds(0.05f);

        public IEnumerator Flicker()
        {
            if (go == null)
                yield break;
            go.transform.rotation = Quaternion.Euler(go.transform.rotation.eulerAngles + Vector3.forward * UnityEngine.Random.value * 180);
            go.SetActive(true);
            yield return wait;
            go.SetActive(false);
        }
    }
}

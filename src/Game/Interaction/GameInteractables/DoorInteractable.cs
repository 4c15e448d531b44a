/*
 * Plain MonoBehaviour whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class DoorInteractable : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}

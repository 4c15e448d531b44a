/*
 * Spawns a pooled particle object at a hit point and schedules its despawn. The object is turned
 * so its forward axis follows the surface normal. Raycast hits and collision contacts both reduce
 * to the point-and-normal overload.
 */
using Systems.Pool;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Environment.Effector
{
    public class ParticlesVisualEffector : AbstractVisualEffector<RaycastHit>
    {
        [SerializeField]
        private GameObject Particle;

        public override void ExecuteEffect(RaycastHit data)
        {
            this.ExecuteEffect(data.point, data.normal);
        }

        public void ExecuteEffect(ContactPoint data)
        {
            this.ExecuteEffect(data.point, data.normal);
        }

        public void ExecuteEffect(Vector3 point, Vector3 normal)
        {
            if (Particle != null)
            {
                // FromToRotation maps the forward axis onto the normal. The spawned object goes
                // back to the pool after 5 seconds.
                AutoMonoSingleton<SmartPool>.Instance.Despawn(AutoMonoSingleton<SmartPool>.Instance.Spawn(Particle, point, Quaternion.FromToRotation(Vector3.forward, normal)), 5f);
            }
        }
    }
}

/*
 * Spawns a prefab at every point where this object's particles hit another object. Unity calls
 * OnParticleCollision once for each object hit, and the reused list is filled with that object's
 * collision events. An unrotated instance is then created at each intersection.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireflyParticleCollision2 : MonoBehaviour {
	private ParticleSystem particleSystem;
	public GameObject instantiateOnParticleCollision;
	private List<ParticleCollisionEvent> particleCollisionEvents = new List<ParticleCollisionEvent>();

	// Use this for initialization
	void Start () {
		particleSystem = GetComponent<ParticleSystem>();
	}
	
	void OnParticleCollision(GameObject other) {
		int numCollisionEvents = particleSystem.GetCollisionEvents(other, particleCollisionEvents);

		for (int i = 0; i < numCollisionEvents; i++) {
			Instantiate (instantiateOnParticleCollision, particleCollisionEvents[i].intersection, Quaternion.identity);
		}
	}
}

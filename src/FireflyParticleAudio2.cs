using UnityEngine;

/// <summary>
/// Plays a sound once with randomized pitch and volume, then destroys its object after lifetime
/// seconds. Example: a pitchRandomizer of 1 shifts pitch by between -0.5 and +0.5.
/// </summary>
public class FireflyParticleAudio2 : MonoBehaviour {
	AudioSource audioSource;

	public float lifetime = 1.0f;
	public float pitchRandomizer = 1.0f;
	public float volumeRandomizer = 0.25f;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();

		audioSource.pitch += Random.Range(-pitchRandomizer / 2.0f, pitchRandomizer / 2.0f);
		audioSource.volume += Random.Range(-volumeRandomizer / 2.0f, volumeRandomizer / 2.0f);

		audioSource.Play();

		Destroy(this.gameObject, lifetime);
	}
}

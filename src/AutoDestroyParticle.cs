using UnityEngine;

/// <summary>
/// Removes its game object once the attached particle system is no longer alive.
/// </summary>
public class AutoDestroyParticle : MonoBehaviour {
	
	private ParticleSystem	ps;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update () {
		// If the particle system has ended then destroy the game object it is attached to
		if (ps.IsAlive() != true)
			Destroy(gameObject);
	}


}

/*
 * Looks up its own ParticleSystem and CircleParticle when present; EndParticle doubles the
 * CircleParticle's Z rotation velocity.
 */
using UnityEngine;

public class FxItemBeingRecollected : MonoBehaviour {

	public ParticleSystem ps;
	public CircleParticle cp;

	void Start() {
		if (gameObject.GetComponent<ParticleSystem>()) {
			ps = gameObject.GetComponent<ParticleSystem>();
		}
		if (gameObject.GetComponent<CircleParticle>()) {
			cp = gameObject.GetComponent<CircleParticle>();
		}
	}

	public void EndParticle() {
		cp.velocityZ = cp.velocityZ * 2;
	}

}

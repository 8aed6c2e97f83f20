/*
 * Exposes the particle effect played when a remote player's shot fires.
 */
using UnityEngine;

public class GunControl : MonoBehaviour {
	public ParticleSystem particleFX;
}

/*
 * Each frame, feeds particle positions to the parent FountainUnit's hit test and kills particles
 * that fall below y 0.
 */
using UnityEngine;

namespace quadelia
{
	public class FountainParticle : MonoBehaviour
	{
		
		private ParticleSystem pSystem;
		
		[SerializeField]
		private GameObject
			ParentFountainUnit;
		
		private FountainUnit fUnit;
		
		void Start ()
		{
			pSystem = transform.GetComponent<ParticleSystem> ();
			if (pSystem == null) {
				Debug.LogError ("FountainParticle.cs Start() : ParticleSystem is not attached!");
			}
			
			fUnit = ParentFountainUnit.GetComponent<FountainUnit> ();
			if (fUnit == null) {
				Debug.LogError ("FountainParticle.cs Start() : ParentFountainUnit is not attached!");
			}
		}
	
		
		// Update is called once per frame
		void Update ()
		{
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[pSystem.particleCount];
			int num = pSystem.GetParticles (particles);
			for (int i = 0; i < num; i++) {
				// startLifetime minus the remaining lifetime is the particle's age, so particles
				// younger than 0.5 are skipped.
				if (particles [i].startLifetime - particles [i].lifetime < 0.5f) {
					continue;
				}
				
				// A hit turns the unit's collider on for this frame only.
				fUnit.isIntersect (particles [i].position);
				if (particles [i].position.y < 0) {
					particles [i].lifetime = 0;
					particles [i].rotation = 0;
					particles [i].velocity = Vector3.zero;
				}
			}
			
			pSystem.SetParticles (particles, num);
		}
	}
}

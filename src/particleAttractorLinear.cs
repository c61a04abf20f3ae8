/*
 * Every frame, copies the live particles out of the attached system, moves each toward target, and
 * writes them back with the live count so none are dropped.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorLinear : MonoBehaviour {
	ParticleSystem ps;
	ParticleSystem.Particle[]m_Particles;
	public Transform target;
	int numParticlesAlive;
	public float speed=5.0f;

	// Use this for initialization
	void Start ()
	{
		ps = GetComponent<ParticleSystem> ();
		if(!GetComponent<Transform>()){
			GetComponent<Transform>();
		}
    }
	
	// Update is called once per frame
	void Update ()
	{
		m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];
		numParticlesAlive = ps.GetParticles (m_Particles);

		float step = speed * Time.deltaTime;

		for (int i = 0; i < numParticlesAlive; i++) {

			// Step is a fraction of the remaining gap: speed 5 at 0.02 s per frame gives 0.1,
			// closing 10% each frame; being unclamped, a step above 1 overshoots.
			m_Particles [i].position = Vector3.LerpUnclamped (m_Particles [i].position, target.position, step);
		}

		ps.SetParticles (m_Particles, numParticlesAlive);
	}
}

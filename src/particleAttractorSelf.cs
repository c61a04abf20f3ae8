/*
 * Every frame, copies the live particles out of the attached system, slerps each toward the
 * particle after it in the buffer, and writes them back with the live count.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorSelf : MonoBehaviour {
	ParticleSystem ps;
	ParticleSystem.Particle[]m_Particles;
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

		for (int i = 0; i < numParticlesAlive - 1; i++) {

			// SlerpUnclamped treats both positions as vectors from the origin and blends direction
			// and length by step, so particles follow curved paths rather than straight lines.
			m_Particles [i].position = Vector3.SlerpUnclamped (m_Particles [i].position, m_Particles [i+1].position, step);
		}

		ps.SetParticles (m_Particles, numParticlesAlive);
	}
}

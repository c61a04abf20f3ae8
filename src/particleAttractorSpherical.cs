/*
 * Every frame, copies the live particles out of the attached system, slerps each toward target,
 * and writes them back with the live count so none are dropped.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorSpherical : MonoBehaviour {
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

			// SlerpUnclamped treats both positions as vectors from the origin and blends direction
			// and length, so particles arc around the origin toward target instead of moving
			// straight.
			m_Particles [i].position = Vector3.SlerpUnclamped (m_Particles [i].position, target.position, step);
		}

		ps.SetParticles (m_Particles, numParticlesAlive);
	}
}

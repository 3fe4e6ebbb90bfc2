/*
 * Keeps a particle system moving while the game is paused: when the time scale is near zero,
 * Update advances it, and its children, by unscaled frame time without restarting it.
 */
using UnityEngine;

public class UnscaledTimeParticles : MonoBehaviour
{
    private ParticleSystem m_ps;

	// Use this for initialization
	void Awake ()
    {
        m_ps = GetComponent<ParticleSystem>();
	}

    // Update is called once per frame
    void Update()
    {
        if(GjTime.timeScale < 0.01f)
        {
            m_ps.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}

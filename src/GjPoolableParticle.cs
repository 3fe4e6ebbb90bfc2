using UnityEngine;
using System.Collections;

public class GjPoolableParticle : GjPoolableObject
{
    private ParticleSystem m_ps;

    [SerializeField]
    private bool m_autoReturnToPool = true;
    [SerializeField]
    private float m_timeTillAutoReturn = 1f;

    private void Awake()
    {
        m_ps = GetComponent<ParticleSystem>();
    }
	
    private IEnumerator WaitAndReturnToPool(float timeToWait)
    {
        float start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < start + timeToWait)
            yield return null;

        GjPoolManager.instance.ReturnObject("Particles", ID, gameObject);
    }

    public override void OnCreateObject(string id) //Called when creating a new object
    {
        base.OnCreateObject(id);
    }
    public override void OnGetObject() //Called when getting an object from the pool
    {
        m_ps.Play(true);
        if (m_autoReturnToPool == true)
        {
            StartCoroutine(WaitAndReturnToPool(m_timeTillAutoReturn));
        }
    }
    public override void OnReturnObjectToPool() //Called when returning an object to the pool
    {
        m_ps.Stop(true);
        transform.parent = null;
    }

}

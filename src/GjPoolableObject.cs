/*
 * Base for pooled components: stores the pool id and receives get and return callbacks.
 */
using UnityEngine;

public abstract class GjPoolableObject : MonoBehaviour 
{
    protected string ID;
    public virtual void OnCreateObject (string id)
    {
        ID = id;
    }
    public abstract void OnGetObject ();
    public abstract void OnReturnObjectToPool ();
}

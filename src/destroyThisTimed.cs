/*
 * Destroys its own GameObject destroyTime seconds after Start runs; the default is 5 seconds.
 */
using UnityEngine;
using System;
[Serializable]
public class destroyThisTimed : MonoBehaviour
{
    public float destroyTime;

    public virtual void Start()
    {
        UnityEngine.Object.Destroy(gameObject, destroyTime);
    }

    public virtual void Update()
    {
    }

    public destroyThisTimed()
    {
        destroyTime = 5f;
    }

    public virtual void Main()
    {
    }
}

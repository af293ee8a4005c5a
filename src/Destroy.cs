/*
 * Removes its object 1.5 seconds after its particle emitter is seen emitting.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Destroy : MonoBehaviour
{
    public void Update()
    {
        // This is checked every frame while emitting, so the destroy call repeats each frame.
        if (GetComponent<ParticleEmitter>().particleEmitter.emit)
        {
            Object.Destroy(gameObject, 1.5f);
        }
    }
    public void Main() { }
}

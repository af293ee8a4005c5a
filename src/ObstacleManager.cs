/*
 * Randomizes an obstacle and spins its deadly part. Each child tagged Dead gets a random local
 * depth between -1 and 1, and the last such child is kept as deadlyChild; the whole obstacle is
 * then turned to a random whole-degree angle. Update spins deadlyChild about its own Z axis at
 * rotateSpeed degrees per second, except while GameManager.countingDown is set. DoUpdate repeats
 * the same setup.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class ObstacleManager : MonoBehaviour
{
    public float rotateSpeed;
    /// <summary>
    /// Last child tagged Dead found by the scan; it stays null if there is none, which disables
    /// spinning.
    /// </summary>
    public Transform deadlyChild;

    public virtual void Start()
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
        while (enumerator.MoveNext())
        {
            Transform child = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (child.transform.tag == "Dead")
            {
                deadlyChild = child;
                UnityRuntimeServices.Update(enumerator, child);
                float depth = UnityEngine.Random.Range(-1f, 1f);
                Vector3 localPosition = child.localPosition;
                localPosition.z = depth;
                child.localPosition = localPosition;
                UnityRuntimeServices.Update(enumerator, child);
            }
        }
        // Integer Random.Range excludes its maximum, so the angle is a whole number from 0 to 359.
        transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
    }

    public virtual void Update()
    {
        if (deadlyChild != null && !GameManager.countingDown)
        {
            deadlyChild.transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
        }
    }

    public virtual void DoUpdate()
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
        while (enumerator.MoveNext())
        {
            Transform child = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (child.transform.tag == "Dead")
            {
                deadlyChild = child;
                UnityRuntimeServices.Update(enumerator, child);
                float depth = UnityEngine.Random.Range(-1f, 1f);
                Vector3 localPosition = child.localPosition;
                localPosition.z = depth;
                child.localPosition = localPosition;
                UnityRuntimeServices.Update(enumerator, child);
            }
        }
        transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
    }
}

/*
 * Keeps this object alive across scene loads and, each frame, places it 5 units along z from
 * whichever camera is present.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
    public void Start()
    {
        Object.DontDestroyOnLoad(gameObject.transform);
    }
    public void Update()
    {
        // The "MainCamera" tag is checked first, and "MenuCam" is used only when no main camera
        // exists. With neither camera, the position stays unchanged.
        if (GameObject.FindGameObjectWithTag("MainCamera") != null)
        {
            Vector3 position = transform.position;
            position.z = GameObject.FindGameObjectWithTag("MainCamera").transform.position.z + 5;
            transform.position = position;
        }
        else if (GameObject.FindGameObjectWithTag("MenuCam") != null)
        {
            Vector3 position = transform.position;
            position.z = GameObject.FindGameObjectWithTag("MenuCam").transform.position.z + 5;
            transform.position = position;
        }
    }
    public void Main() { }
}

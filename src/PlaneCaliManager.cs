/*
 * Moves the player's rigidbody from the accelerometer, offset by the calibrated tilt, and keeps
 * the first child at half the object's x and y.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PlaneCaliManager : MonoBehaviour
{
    public float rotateSpeed;
    public float tiltDegree;
    public Transform cameraChild;

    public PlaneCaliManager()
    {
        rotateSpeed = 15;
    }

    public virtual void Start()
    {
        // TiltUpdate replaces the constructor's rotateSpeed of 15 with a value based on the saved
        // tilt.
        TiltUpdate();
        cameraChild = this.transform.GetChild(0);
    }
    public virtual void Update()
    {
        Vector3 move = Vector3.zero;
        float tiltAmount = Input.acceleration.x + tiltDegree;
        // Caps tilt at 1 - tiltDegree. With tiltDegree 0.4 and acceleration.x 0.8, the sum of 1.2
        // becomes 0.6.
        if (tiltAmount <= 1 - tiltDegree)
        {
        }
        else
        {
            tiltAmount = 1 - tiltDegree;
        }
        move.x = -(Input.acceleration.y) * 15;
        move.z = tiltAmount * rotateSpeed;
        Vector3 velocity = rigidbody.velocity;
        velocity.x = move.x;
        // The z component of move drives the vertical velocity, and z velocity is left unchanged.
        velocity.y = move.z;
        rigidbody.velocity = velocity;
        Vector3 cameraPosition = cameraChild.position;
        cameraPosition.y = transform.position.y * 0.5F;
        cameraPosition.x = transform.position.x * 0.5F;
        cameraChild.position = cameraPosition;

    }
    public virtual void TiltUpdate()
    {
        if (PlayerPrefs.HasKey("PlaneX"))
            tiltDegree = PlayerPrefs.GetFloat("PlaneX");
        else
            tiltDegree = 0.4f;

        // Raises speed as the offset grows. For 0.4 it gives 15 / 0.84, about 17.86.
        rotateSpeed = 15 / (1 - tiltDegree * tiltDegree);
    }
    public virtual void Main() { }
}

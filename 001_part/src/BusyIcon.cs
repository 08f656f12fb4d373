/*
 * Spins its object around the z axis at rotationSpeed degrees per second, scaled by frame time.
 */
using System;
using UnityEngine;

[System.Serializable]
#pragma warning disable 219, 168, 414, 109

public class BusyIcon : MonoBehaviour
{
    public float rotationSpeed = 1;

    public BusyIcon()
    {
    }

    public virtual void Update()
    {
        var rotation = new Vector3(0, 0, rotationSpeed * Time.deltaTime);
        transform.Rotate(rotation);
    }

    public virtual void Main()
    {
    }
}

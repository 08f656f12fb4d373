/*
 * Logs an error-level message whenever another collider enters its trigger; Start, Update and Main
 * do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class SwingObstacle : MonoBehaviour
{
    public SwingObstacle()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        Debug.LogError("Should swing now!");
    }

    public virtual void Main()
    {
    }
}

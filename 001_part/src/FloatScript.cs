/*
 * Moves the object up and down around its starting height along a sine wave, keeping y between y0
 * - amplitude and y0 + amplitude.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatScript : MonoBehaviour
{
    private float y0;

    public float amplitude;

    public float speed;

    public FloatScript()
    {
    }

    public virtual void Start()
    {
        // The base height is read once, so other changes to y are overwritten each frame.
        y0 = transform.position.y;
    }

    public virtual void Update()
    {
        float y = y0 + amplitude * Mathf.Sin(speed * Time.time);
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }
}

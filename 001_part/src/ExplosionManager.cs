/*
 * Runs a pooled explosion effect that plays its sound once per activation, then grows and fades
 * out each frame. When the tint alpha reaches zero, the object goes back to ObjectRecycler. Awake
 * stores the starting color and scale once, and OnEnable restores them so a reused instance starts
 * over.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplosionManager : MonoBehaviour
{
    public float scale_size;

    public float scale_rate;

    public float alpha_rate;

    public bool wasHighBomb;

    private Color start_color;

    private Vector3 start_scale;

    private Color current_color;

    private bool soundPlayed;

    public ExplosionManager()
    {
        scale_size = 2f;
        scale_rate = 0.1f;
        alpha_rate = 0.1f;
    }

    public virtual void Awake()
    {
        start_color = gameObject.GetComponent<Renderer>().material.GetColor("_TintColor");
        start_scale = transform.localScale;
    }

    public virtual void OnEnable()
    {
        soundPlayed = false;
        current_color = start_color;
        transform.localScale = start_scale;
    }

    public virtual void Update()
    {
        if (!soundPlayed)
        {
            soundPlayed = true;
            // Plays the clip on the main camera's object rather than on this one.
            TSGame.GetInstance().PlaySound(Camera.main.gameObject, GetComponent<AudioSource>().clip, true, false, false);
        }
        gameObject.transform.localScale += new Vector3(scale_rate * Time.deltaTime, scale_rate * Time.deltaTime, scale_rate * Time.deltaTime);
        // With the default rate of 0.1 per second, a starting alpha of 1 fades out in about ten
        // seconds.
        current_color.a -= alpha_rate * Time.deltaTime;
        gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", current_color);
        // The negated test also releases the object when the alpha goes below zero.
        if (!(current_color.a > 0))
        {
            ObjectRecycler.Release(gameObject);
        }
    }
}

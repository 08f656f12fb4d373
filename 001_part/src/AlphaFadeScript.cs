/*
 * Fades the sprite on this GameObject in or out on request. StartFade sets the starting alpha, the
 * target and the start time. Update then waits until delay seconds have passed and moves alpha by
 * rate per second until it reaches the target, then clears the flag so that updates stop.
 */
using UnityEngine;

public class AlphaFadeScript : MonoBehaviour
{
    float target_alpha;
    UISprite texture;
    public float rate = 1;
    public float delay = 1;
    float start_timer;
    bool fade_flag;

    void Start()
    {
        texture = (UISprite)gameObject.GetComponent(typeof(UISprite));
        // Starts hidden; nothing changes until StartFade is called, since fade_flag starts false.
        SetAlpha(0); //init      
    }

    void Update()
    {
        if (Time.time - start_timer > delay)
        {
            if (fade_flag == true)
            {
                if (target_alpha == 1) // show
                {
                    SetAlpha(texture.color.a + Time.deltaTime * rate);
                    if (texture.color.a > 1)
                    {
                        SetAlpha(1);
                        fade_flag = false;
                    }
                }
                else if (target_alpha == 0) // hide
                {
                    SetAlpha(texture.color.a - Time.deltaTime * rate);
                    if (texture.color.a  < 0)
                    {
                        SetAlpha(0);
                        fade_flag = false;
                    }
                }
            }

        }
    }

    public virtual void StartFade(int type)
    {
        start_timer = Time.time;
        fade_flag = true;//start fading

        // Type 0 fades out; any other value fades in. Alpha jumps to its start value now, before
        // the delay runs.
        if (type == 0) // fade out
        {
            SetAlpha(1);
            target_alpha = 0;
        }
        else // fade in
        {
            SetAlpha(0);
            target_alpha = 1;
        }
    }

    void SetAlpha(float alpha)
    {
        Color color = texture.color;
        color.a = alpha;
        texture.color = color;
    }
}

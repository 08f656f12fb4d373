/*
 * Makes the sprite on this GameObject pulse: each frame its alpha moves toward 0 or 1 at rate per
 * second, and it turns around once it is clamped to exactly one end.
 */
using UnityEngine;

public class AlphaBlinkScript : MonoBehaviour
{

	float target_alpha;
    UISprite texture;
    public float rate = 1;

    void Start()
    {
        texture = (UISprite)gameObject.GetComponent(typeof(UISprite));
    }

    void Update()
    {

        // Exact comparisons work because the clamping below lands alpha on exactly 0 or 1; with
        // rate 1, each half-cycle takes about one second.
        if (texture.color.a == 0) //alpha 0
        {
            target_alpha = 1;
        }
        if (texture.color.a == 1) //alpha 1
        {
            target_alpha = 0;
        }


        if (target_alpha == 1) // show
        {
            SetAlpha(texture.color.a + Time.deltaTime * rate);
            if (texture.color.a  > 1)
            {
                SetAlpha(1);
            }
        }
        else if (target_alpha == 0) // hide
        {
            SetAlpha(texture.color.a - Time.deltaTime * rate);
            if (texture.color.a < 0)
            {
                SetAlpha(0);
            }
        }

    }

    void SetAlpha(float alpha)
    {
        Color color = texture.color;
        color.a = alpha;
        texture.color = color;
    }
}

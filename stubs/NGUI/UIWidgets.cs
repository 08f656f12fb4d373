// Stand-in for NGUI's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture) as state holders (outside code, not rebuilt).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float saturation = 1f;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1f;
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
    public string text = "";
    // The game reads and tints the effect colour's field directly.
    public Color mEffectColor = Color.black;
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public int lineWidth;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

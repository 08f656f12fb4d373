// Stand-in for NGUI's UIPanel, the clipped drawing area of a group of widgets (outside code, not rebuilt).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    // x, y: centre of the clipped area; z, w: its width and height.
    public Vector4 clipRange;

    public void Refresh() { }
}

// Stand-in for NGUI's UIAtlas, a sprite sheet component known by its name (outside code, not rebuilt).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

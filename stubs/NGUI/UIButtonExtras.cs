// Stand-in for NGUI's UIButtonSound and UIButtonTween (click sound and click tween), held only as components to enable or disable (outside code, not rebuilt).
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}

public class UIButtonTween : MonoBehaviour
{
}

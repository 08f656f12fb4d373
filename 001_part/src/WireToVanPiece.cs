/*
 * Holds inspector-set mount points and an animation for a wire-to-van transition.
 */
using UnityEngine;

public class WireToVanPiece : MonoBehaviour
{
    public Transform transitionCameraMount;
    public Transform transitionPlayerMount;
    public Transform transitionVanMount;
    public Animation mainMountPointMovingAnimation;
}

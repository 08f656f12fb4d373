/*
 * Holds a single untyped public field, asdf, and no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class PlayAgainButton : MonoBehaviour
{
    public object asdf;
}

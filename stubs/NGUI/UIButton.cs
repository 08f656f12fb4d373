// Stand-in for NGUI's UIButton: a button is enabled while its collider is (outside code, not rebuilt).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    bool buttonEnabled = true;

    public bool isEnabled
    {
        get { Collider col = GetComponent<Collider>(); return col != null ? col.enabled : buttonEnabled; }
        set { buttonEnabled = value; Collider col = GetComponent<Collider>(); if (col != null) col.enabled = value; }
    }
}

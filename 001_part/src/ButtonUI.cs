/*
 * Switches a button between on, pressed and grey looks by activating one of three optional child
 * objects and hiding the other two. Only the on state leaves the collider enabled, so only that
 * state takes clicks.
 */
using System;
using UnityEngine;

[System.Serializable]
#pragma warning disable 219, 168, 414, 109

public class ButtonUI : MonoBehaviour
{
    public GameObject grey;

    public GameObject on;

    public GameObject pressed;

    public ButtonUI()
    {
    }

    public virtual void SetOn()
    {
        GetComponent<Collider>().enabled = true;
        if (grey != null) grey.SetActive(false);
        if (pressed != null) pressed.SetActive(false);
        if (on != null) on.SetActive(true);
    }

    public virtual void SetPressed()
    {
        GetComponent<Collider>().enabled = false;
        if (grey != null) grey.SetActive(false);
        if (pressed != null) pressed.SetActive(true);
        if (on != null) on.SetActive(false);
    }

    public virtual void SetGrey()
    {
        GetComponent<Collider>().enabled = false;
        if (grey != null) grey.SetActive(true);
        if (pressed != null) pressed.SetActive(false);
        if (on != null) on.SetActive(false);
    }
}

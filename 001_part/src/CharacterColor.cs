/*
 * Holds a serializable pairing of a name string with a Unity Color.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterColor
{
    public string name;

    public Color color;
}

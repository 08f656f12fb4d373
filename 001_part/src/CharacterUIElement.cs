/*
 * Serializable name-to-GameObject pair for one character UI element.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class CharacterUIElement
{
	public string name;
	public GameObject element;
}

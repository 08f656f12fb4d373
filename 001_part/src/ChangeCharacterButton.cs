/*
 * Forwards a UI click to the linked TurtleChange, stepping its selection by Delta.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class ChangeCharacterButton : MonoBehaviour
{

    public TurtleChange ChangeCharacter;
    public int Delta;

    public virtual void OnClick()
    {
        this.ChangeCharacter.ChangeCharacter(this.Delta);
    }
}

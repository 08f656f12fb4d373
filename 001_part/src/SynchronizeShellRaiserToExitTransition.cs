/*
 * Holds a private trigger flag and an empty Main, with no other behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class SynchronizeShellRaiserToExitTransition : MonoBehaviour
{
    private bool hasAlreadyTriggeredTransition;

    public virtual void Main()
    {
    }
}

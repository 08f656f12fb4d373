using System;
using UnityEngine;

[Serializable]
public class ShellRaiserTargetableObject : MonoBehaviour
{
    /// <summary>
    /// The base type is never invulnerable. Subtypes override this to decide which impact effect is
    /// used.
    /// </summary>
    public virtual bool getIsInvulnerable()
    {
        return false;
    }

    public ShellRaiserTargetableObject()
    {
    }
}

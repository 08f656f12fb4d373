using System;
using UnityEngine;

/// <summary>
/// The debug display of the game object; TSGame turns it on only in debug builds.
/// </summary>
[Serializable]
public class TSDebug : MonoBehaviour
{
}

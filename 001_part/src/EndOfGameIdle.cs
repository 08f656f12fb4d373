using System;
using UnityEngine;

/// <summary>
/// Names the idle clip a character model loops on the results screen; ResultsUI plays it when the
/// model is mounted there.
/// </summary>
[Serializable]
public class EndOfGameIdle : MonoBehaviour
{
	public AnimationClip idleAnim;
}

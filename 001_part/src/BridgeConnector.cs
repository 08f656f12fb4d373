using System;
using UnityEngine;

/// <summary>
/// A road piece joining normal road to a bridge or back (two-lane left, two-lane right or three
/// lanes, start or end). LevelGenerator places it at the previous piece's end point and hangs the
/// next piece from its endPoint.
/// </summary>
[Serializable]
public class BridgeConnector : MonoBehaviour
{
	public Transform endPoint;
}

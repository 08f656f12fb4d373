using System;
using UnityEngine;

/// <summary>
/// One tab of the store: the tab it stands for and the object holding its button and list.
/// StoreUI shows only the tabGameObject of the open tab, and enables or disables the tab's button
/// through the ComplexNGUIBridge on the tabGameObject's parent.
/// </summary>
[Serializable]
public class StoreTab
{
	public STORE_TAB tab;
	public GameObject tabGameObject;
}

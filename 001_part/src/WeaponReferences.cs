/*
 * Holds two serialized GameObject lists, weapon1 and weapon2, each starting empty for scene
 * assignment.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class WeaponReferences : MonoBehaviour
{
	
	public List<GameObject> weapon1 = new List<GameObject>();
	public List<GameObject> weapon2 = new List<GameObject>();

	public virtual void Main()
	{					
		
	}	
}

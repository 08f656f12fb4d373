/*
 * Holds a serialized list of iOS device generations; Start does nothing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.iOS;

[System.Serializable]
public class DestroyMeOniOSDevice : MonoBehaviour {
	public List<DeviceGeneration> devicesToDestroyOn;
	
	public virtual void  Start () {
	}

}

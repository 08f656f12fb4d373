/*
 * Rolls one degree per frame about z, releasing the object and resetting Spin once it passes 100.
 */
using UnityEngine;

[System.Serializable]
public class PickUpEffectGroupScript : MonoBehaviour
{
	public int Spin;

	public virtual void Update()
	{
		transform.eulerAngles = new Vector3(0, 0, Spin);
       
		if(Spin > 100)
		{
			ObjectRecycler.Release(gameObject);
			Spin = 0;
		}
		
		Spin++;
	}
}

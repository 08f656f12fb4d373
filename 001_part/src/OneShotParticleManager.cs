/*
 * Plays the particle system on each enable, then releases the object after the system's duration.
 */
using UnityEngine;

[System.Serializable]
public class OneShotParticleManager : MonoBehaviour
{
	public virtual void OnEnable()
	{
		ParticleSystem selfPS = (ParticleSystem)this.GetComponent("ParticleSystem");
		selfPS.Play();
		StartCoroutine(ObjectRecycler.Release(this.gameObject, selfPS.duration));
	}
}

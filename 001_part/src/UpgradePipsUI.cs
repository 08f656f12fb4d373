/*
 * Shows an upgrade level as five child pips, lighting green ones below level five and a full white
 * row at five or more, and can play every particle system beneath it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UpgradePipsUI : MonoBehaviour
{
	private List<GameObject> pips;
	private List<GameObject> maxPips;

	public UpgradePipsUI()
	{
		pips = new List<GameObject>();
		maxPips = new List<GameObject>();
	}

	public virtual void Awake()
	{
		// Expects children named green_pip1 to green_pip5 and white_pip1 to white_pip5, and the
		// index i lines both lists up.
		for (int i=0; i<5;i++)
		{
			pips.Add(this.transform.Find("green_pip" + (i+1)).gameObject );
			maxPips.Add(this.transform.Find("white_pip" + (i+1)).gameObject );
		}
	}

	public virtual void SetLevel(int level)
	{
		int i = 0;
		if (level < 5)
		{
			// Level 3 lights green pips 1 to 3 and hides the rest. Zero or a negative level hides
			// every pip, and 5 or more shows only the white row.
			for (i=0; i<pips.Count;i++)
			{
				if (i < level)
					pips[i].SetActive(true);
				else
					pips[i].SetActive(false);
				
				maxPips[i].SetActive(false);
			}
		} 
		else 
		{
			for (i=0; i<maxPips.Count; i++)
			{
				maxPips[i].SetActive(true);
				pips[i].SetActive(false);
			}
		}
	}

	public virtual void PlayPipFX()
	{
		foreach(var ps in GetComponentsInChildren<ParticleSystem>()) ps.Play();
	}
}

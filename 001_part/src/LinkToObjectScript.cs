/*
 * Keeps this object attached to link_object each frame, either by reparenting it at zero local
 * offset or by copying its world position and optionally facing look_at_object.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class LinkToObjectScript : MonoBehaviour
{
	public GameObject link_object;
	public GameObject look_at_object;
	public bool parent_link;
	
	public virtual void Start () 
	{

	}
	
	public virtual void Update () 
	{
		// Nothing moves while link_object is unset.
		if(parent_link)
		{
			if(link_object)
			{
				gameObject.transform.parent = link_object.transform;
				gameObject.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			if(link_object)
			{
				gameObject.transform.position = link_object.transform.position;
			
				if(look_at_object)
					gameObject.transform.LookAt(look_at_object.transform);
			}
		}	
	}
}

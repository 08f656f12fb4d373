using UnityEngine;

[System.Serializable]
public class UV_Offset_Pulsing : MonoBehaviour
{
	public float speed;
	
	public UV_Offset_Pulsing()
	{
		speed = 0.1f;
	}
	
	public virtual void Update()
	{
		float offset;
		
		// The offset rises by speed units per second of play time, scrolling the texture along V.
		offset = Time.time * speed;
		
		// With several materials, only the first two are scrolled.
		if(GetComponent<Renderer>().materials.Length > 1)
		{
			GetComponent<Renderer>().materials[0].mainTextureOffset = new Vector2(0, offset);
			GetComponent<Renderer>().materials[1].mainTextureOffset = new Vector2(0, offset);
		}
		else
		{
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, offset);
		}
	}
}

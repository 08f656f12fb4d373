/*
 * Holds an inspector-assigned array of character textures; its methods are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class TurtleImages : MonoBehaviour
{
	public UnityEngine.Texture[] characterTextures;
	
	public TurtleImages()
	{}
	
	public virtual void Start()
	{
	}
	public virtual void Main()
	{}
}

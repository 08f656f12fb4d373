/*
 * Drives one tap target that spins 5 degrees per frame around its up axis. Each DoEffect call
 * widens it by 0.004 on x and z until it passes maxScale; after that it turns green, sets
 * Time.timeScale to 1 and spawns StarEffect once, 1.9 left of the side camera. Example: from 0.05,
 * three calls reach 0.062, so the fourth call fires the effect. Finished reports that the effect
 * has fired, and CleanUp restores the yellow, original-size, inactive state.
 */
using UnityEngine;
using System;

[Serializable]
public class TargetScript : MonoBehaviour {
    /// <summary>
    /// Start replaces both values with 0.05 and 0.06.
    /// </summary>
    private float originalScale = 0.02f, maxScale = 0.03f;

    public GameObject BamEffect;
    public GameObject StarEffect;
    public GameObject Coin;
    private SideCam camScript;
    private GameObject camObject;
    private bool effectFlag;
    private float angle;
    
    public virtual void Start ()
    {
        originalScale = 0.05f;
        maxScale = 0.06f;

        gameObject.transform.localScale = new Vector3(originalScale, gameObject.transform.localScale.y, originalScale);
        name = "TargetMarker";

        camObject = SideCam.GetInstance().gameObject;
        camScript = ( camObject.GetComponent(typeof(SideCam))) as SideCam;

        effectFlag = false;
    }

    public virtual void  Update ()
    {
       transform.Rotate(Vector3.up*5);
    }
    
    public virtual void DoEffect()
    {
        if( gameObject.transform.localScale.x > maxScale)
        {
            GetComponent<Renderer>().material.color = Color.green;
            Time.timeScale = 1;
            if (!effectFlag)
            {
                ObjectRecycler.Instantiate(StarEffect, new Vector3(camObject.transform.position.x-1.9f, 
                                                                    camObject.transform.position.y,
                                                                camObject.transform.position.z), Quaternion.identity);
                effectFlag = true;
            }
        }
        else
        {
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + 0.004f,
                                                            gameObject.transform.localScale.y,
                                                            gameObject.transform.localScale.z + 0.004f);
        }
    }
    
    public virtual void CleanUp()
    {
        effectFlag = false;
        gameObject.transform.localScale = new Vector3(originalScale, gameObject.transform.localScale.y, originalScale);
        GetComponent<Renderer>().material.color = Color.yellow;
        
        gameObject.SetActive(false);
    }
    
    public virtual bool Finished()
    {
        return effectFlag;
    }
    
    /// <summary>
    /// Rotates vec by angle degrees around the world x axis.
    /// </summary>
    public virtual Vector3 RotateVector(Vector3 vec, float angle)
    {
        Quaternion rot = Quaternion.AngleAxis(angle,Vector3.right);
        
        vec = rot*vec;
        return vec;
    }
}

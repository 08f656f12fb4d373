/*
 * Plays speed-change feedback on its own object. SpeedUp plays speedUpSound, and SpeedDown also
 * spawns speedDownEffect through ObjectRecycler before playing speedDownSound.
 */
using System;
using UnityEngine;

[Serializable]
public class StatusManager : MonoBehaviour
{
    public GameObject speedUpEffect;
    public GameObject speedDownEffect;
    public AudioClip speedUpSound;
    public AudioClip speedDownSound;
    public StatusManager()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void SpeedUp()
    {
        GameObject go = this.gameObject;
        TSGame.GetInstance().PlaySound(this.gameObject, speedUpSound, true, false, false);
    }

    public virtual void SpeedDown()
    {
                GameObject go = this.gameObject;
        // The effect spawns at the object's current position, 0.8 higher on y, with no rotation.
        // For an object at (1, 2, 3) it appears at (1, 2.8, 3).
        ObjectRecycler.Instantiate(speedDownEffect, new Vector3(go.transform.position.x, go.transform.position.y + 0.8f, go.transform.position.z), Quaternion.identity);
        TSGame.GetInstance().PlaySound(this.gameObject, speedDownSound, true, false, false);
    }

    public virtual void Main()
    {
    }
}

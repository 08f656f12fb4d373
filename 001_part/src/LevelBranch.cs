/*
 * Marks a turn area that tells VanController when the player enters, and again on exit of that
 * same collider; OnEnable clears the flag and remembered collider so the branch can fire again
 * after re-enabling.
 */
using UnityEngine;

[System.Serializable]
public class LevelBranch : MonoBehaviour
{
    public Transform main;
    public Transform left;
    public Transform right;
    public Transform leftDestination;
    public Transform rightDestination;
    public Transform startPoint;
    public Transform centre;
    public float turnAreaLength = 15;
    public float turnAreaMultiplier = 3;
    public BoxCollider boxCollider;
    public bool wasEntered;
    public Collider theOther;

    public virtual void OnEnable()
    {
        wasEntered = false;
        theOther = null;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // wasEntered keeps re-entries from calling OnEnterTurnArea twice until the next enable.
        if (collider.gameObject.CompareTag("Player") && !wasEntered)
        {
            wasEntered = true;
            theOther = collider;
            VanController.Instance.OnEnterTurnArea(this);
        }
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if (collider == theOther)
            VanController.Instance.OnLeaveTurnArea();
    }

}

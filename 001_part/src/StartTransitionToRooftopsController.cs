/*
 * One-time trigger that tells the van to start the street-to-rooftop transition when the Player
 * enters it.
 */
using System;
using UnityEngine;

[Serializable]
public class StartTransitionToRooftopsController : MonoBehaviour
{
    private bool hasAlreadyTriggeredTransition;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !hasAlreadyTriggeredTransition)
        {
            VanController.Instance.SendMessage("startLevelTransitionFromStreetToRooftop");
            // Destroy takes effect at frame end, so the flag blocks a second entry in the same
            // frame.
            hasAlreadyTriggeredTransition = true;
            Destroy(gameObject);
        }
    }

    public virtual void Main()
    {
    }
}

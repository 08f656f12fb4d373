/*
 * Pushes the player's van upward whenever something tagged Player touches this obstacle, through
 * either a trigger or a collision.
 */
using UnityEngine;

public class VanRaiserObstacle : MonoBehaviour
{
    Transform ourTransform;

    // Use this for initialization
    void Start()
    {
        ourTransform = transform;
    }

    void OnTriggerEnter(Collider other)
    {
        handleEncounteredObject(other);
    }

    void OnCollisionEnter(Collision collision)
    {
        handleEncounteredObject(collision.collider);
    }

    void OnTriggerStay(Collider other)
    {
        handleEncounteredObject(other);
    }

    void OnCollisionStay(Collision collision)
    {
        handleEncounteredObject(collision.collider);
    }

    public virtual void handleEncounteredObject(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        // Stay events repeat this on every physics step while contact lasts; the message goes to
        // the collider's object and its parents, along with this obstacle's position.
        other.SendMessageUpwards("PushUpVan", ourTransform.position);
    }
}

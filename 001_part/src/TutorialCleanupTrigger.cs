/*
 * Fades the shared tutorial pointer the first time an object tagged Player enters this trigger;
 * the pointer is looked up by name in Start, and a missing pointer is skipped.
 */
using System;

[Serializable]
public class TutorialCleanupTrigger : UnityEngine.MonoBehaviour
{
    private bool triggerFlag_enter;
    private UnityEngine.GameObject tutorial_pointer;

    public virtual void Start()
    {
        this.tutorial_pointer = ObjectRecycler.GOFind("TutorialPointer");
        this.triggerFlag_enter = false;
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !this.triggerFlag_enter)
        {
            // The flag makes the fade happen only once per trigger instance, even if the player
            // enters again.
            this.triggerFlag_enter = true;
            if (this.tutorial_pointer)
                ((TutorialPointerScript)this.tutorial_pointer.GetComponent(typeof(global::TutorialPointerScript)))
                    .StartFade();
        }
    }

    public virtual void Main()
    {
    }
}

/*
 * Drives the tutorial pointer from a trigger volume. The first entry by a Player-tagged object
 * readies the pointer. The first exit shows the action for tutorial_type and shows or hides the
 * shared on-screen message label. Each of the two events fires at most once per instance.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class TutorialTapTrigger : UnityEngine.MonoBehaviour
{
    private bool triggerFlag_enter = false;
    private bool triggerFlag_exit = false;
    public float duration = 3f;
    private UnityEngine.GameObject tutorial_pointer;
    private TutorialPointerScript tutorial_script;
    public bool screen_message_flag;
    public UILabel screen_message_label;
    public TutorialType tutorial_type = TutorialType.Tap;

    public virtual void Start()
    {
        this.triggerFlag_enter = false;
        this.triggerFlag_exit = false;
        // A missing pointer leaves tutorial_script null, and every later call checks for it; the
        // message label lookup has no such check.
        this.tutorial_pointer = ObjectRecycler.GOFind("TutorialPointer");
        if ((bool)this.tutorial_pointer)
            this.tutorial_script =
                (TutorialPointerScript)this.tutorial_pointer.GetComponent(typeof(global::TutorialPointerScript));
        this.screen_message_label =
            (UILabel)ObjectRecycler.GOFind("Tutorial_Message").GetComponent(typeof(UILabel));
        this.screen_message_label.enabled = false;
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !this.triggerFlag_enter)
        {
            this.triggerFlag_enter = true;
            if ((bool)this.tutorial_script)
                this.tutorial_script.ReadyPointer();
        }
    }

    public virtual void OnTriggerExit(UnityEngine.Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !this.triggerFlag_exit)
        {
            this.triggerFlag_exit = true;
            // Hold and SWIPE keep the pointer's current duration and timer state. Other types
            // first set this trigger's duration, 3 seconds by default, and restart the pointer's
            // clock before the action.
            if (this.tutorial_type == TutorialType.Hold ||
                this.tutorial_type == TutorialType.SWIPE)
            {
                if ((bool)this.tutorial_script)
                    this.tutorial_script.DoPointer(this.tutorial_type);
            }
            else if ((bool)this.tutorial_script)
            {
                this.tutorial_script.SetDuration(this.duration, true);
                this.tutorial_script.DoPointer(this.tutorial_type);
            }

            // screen_message_flag decides whether the shared message label is visible after this
            // exit; its text is left as set elsewhere and is only logged here.
            if (this.screen_message_flag)
            {
                this.screen_message_label.enabled = true;
                UnityEngine.MonoBehaviour.print(
                    (object)RuntimeServices.op_Addition("message set ",
                        this.screen_message_label.text));
            }
            else
            {
                this.screen_message_label.enabled = false;
                UnityEngine.MonoBehaviour.print((object)"message cleared");
            }
        }
    }

    public virtual void Main()
    {
    }
}

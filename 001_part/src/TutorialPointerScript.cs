/*
 * Animates an on-screen tutorial pointer and its caption. A trigger calls ReadyPointer to put the
 * pointer at its start position with the ready sprite and glide it toward end_pos. It then calls
 * DoPointer, which jumps the pointer to end_pos and requests an action; the next Update moves it
 * to action_pos, chooses the sprite and localized caption for the pointer type, and either starts
 * the fade timer or, for swipe-style types, loops a swipe animation. Update works from shared
 * flags: ready_flag drives the glide, fade_flag lowers sprite alpha, and enable_timer with
 * start_timer and duration starts the fade unless keep_on holds the pointer up. StartFade ends the
 * display at once.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class TutorialPointerScript : UnityEngine.MonoBehaviour
{
    private UISprite texture;
    private float duration;
    private float start_timer;
    private bool enable_timer;

    /// <summary>
    /// Glide speed toward end_pos, in local units per second.
    /// </summary>
    public float speed;
    private bool ready_flag;

    public string ready_texture;
    public string tap_texture;
    public string hold_texture;
    public float fade_rate;
    private bool fade_flag;
    private bool action_flag;
    public string hold_text;
    public string tap_text;
    public string double_tap_text;
    public string triple_tap_text;
    public string walllrun_tap_text;
    public string deflect_tap_text;
    public string attack_tap_text;
    /// <summary>
    /// Integer value of the TutorialType passed to DoPointer; it selects the sprite, the caption
    /// and the behaviour in Update.
    /// </summary>
    private int pointer_type;
    private UnityEngine.Vector3 start_pos;
    public UnityEngine.Vector3 end_pos;
    public UnityEngine.Vector3 action_pos;
    private string swipe_text;
    private string enemy_attach_text;
    private string dodge_text;
    private string ramp_text;
    private string turn_text;
    private UILabel tutorial_text;
    /// <summary>
    /// Set while the swipe coroutine runs, and blocks the fade timer.
    /// </summary>
    private bool keep_on;
    public UnityEngine.Animation swipeAnimation;

    /// <summary>
    /// Caption fields start as source strings and are replaced by LocalizeText when Start runs.
    /// </summary>
    public TutorialPointerScript()
    {
        duration = 1f;
        ready_texture = "HeadStart";
        tap_texture = "Gadget";
        hold_texture = "FreeSpin";
        hold_text = "Touch and Hold!";
        tap_text = "Tap!";
        double_tap_text = "Tap!...Tap!";
        triple_tap_text = "Tap!..Tap!..Tap!";
        walllrun_tap_text = "Hold To Wallrun!";
        deflect_tap_text = "Tap To BLock!";
        attack_tap_text = "Tap To Attack!";
        swipe_text = "!!DRIVING_TUTORIAL_1";
        enemy_attach_text = "!!DRIVING_TUTORIAL_2";
        dodge_text = "!!DRIVING_TUTORIAL_3";
        ramp_text = "!!DRIVING_TUTORIAL_4";
        turn_text = "!!DRIVING_TUTORIAL_5";
        speed = 5f;
        fade_rate = 3f;
        end_pos = new UnityEngine.Vector3(0f, -300f, 0f);
        action_pos = new UnityEngine.Vector3(0f, -250f, 0f);
    }

    public virtual void Start()
    {
        this.texture =
            (UISprite)this.gameObject.GetComponent(typeof(UISprite));
        // The position at Start becomes the home position that ResetPointer returns to.
        this.start_pos = this.gameObject.transform.localPosition;
        this.tutorial_text =
            (UILabel)ObjectRecycler.GOFind("Tutorial_Text").GetComponent(typeof(UILabel));
        // A missing caption label is tolerated, since every text write checks for it first.
        if ((bool)this.tutorial_text)
            this.tutorial_text.text = string.Empty;
        this.LocalizeText();
    }

    /// <summary>
    /// Overwrites each caption field with its lookup result, so after Start the fields hold the
    /// looked-up text rather than the source strings.
    /// </summary>
    public virtual void LocalizeText()
    {
        this.hold_text = LORNETIALocalization.Get(this.hold_text);
        this.tap_text = LORNETIALocalization.Get(this.tap_text);
        this.double_tap_text = LORNETIALocalization.Get(this.double_tap_text);
        this.triple_tap_text = LORNETIALocalization.Get(this.triple_tap_text);
        this.walllrun_tap_text = LORNETIALocalization.Get(this.walllrun_tap_text);
        this.deflect_tap_text = LORNETIALocalization.Get(this.deflect_tap_text);
        this.attack_tap_text = LORNETIALocalization.Get(this.attack_tap_text);
        this.swipe_text = LORNETIALocalization.Get(this.swipe_text);
        this.enemy_attach_text = LORNETIALocalization.Get(this.enemy_attach_text);
        this.dodge_text = LORNETIALocalization.Get(this.dodge_text);
        this.ramp_text = LORNETIALocalization.Get(this.ramp_text);
        this.turn_text = LORNETIALocalization.Get(this.turn_text);
    }

    public virtual void Update()
    {
        UnityEngine.Vector3 direction;

        // DoPointer only sets action_flag; the work happens here on the next frame and runs once
        // per DoPointer call.
        if (this.action_flag)
        {
            this.gameObject.transform.localPosition = this.action_pos;
            this.action_flag = false;
            switch (this.pointer_type)
            {
                // Types 0–2 and 4–6 start the fade timer. Types 3 and 7–11 do not, so those
                // pointers stay visible until the swipe coroutine, StartFade or a reset changes
                // them.
                case 0:
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                    this.enable_timer = true;
                    start_timer = UnityEngine.Time.time;
                    break;
            }

            switch (this.pointer_type)
            {
                // Every known type except 3 shows the tap sprite, and 3 shows the hold sprite; any
                // other value only logs an error.
                case 0:
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    this.texture.spriteName = this.tap_texture;
                    break;
                case 3:
                    this.texture.spriteName = this.hold_texture;
                    break;
                default:
                    UnityEngine.Debug.LogError(RuntimeServices.op_Addition("Don't know what to texture for pointer type: ", (object)this.pointer_type));
                    break;
            }

            // Each type maps to one caption. An unknown type logs an error and leaves the label's
            // previous text in place.
            if (this.pointer_type == 0)
            {
                this.SetText(this.tap_text);
            }
            else if (this.pointer_type == 1)
            {
                this.SetText(this.double_tap_text);
            }
            else if (this.pointer_type == 2)
            {
                this.SetText(this.triple_tap_text);
            }
            else if (this.pointer_type == 4)
            {
                this.SetText(this.walllrun_tap_text);
            }
            else if (this.pointer_type == 5)
            {
                this.SetText(this.deflect_tap_text);
            }
            else if (this.pointer_type == 6)
            {
                this.SetText(this.attack_tap_text);
            }
            else if (this.pointer_type == 3)
            {
                this.SetText(this.hold_text);
            }
            else if (this.pointer_type == 7)
            {
                this.SetText(this.enemy_attach_text);
            }
            else if (this.pointer_type == 8)
            {
                this.SetText(this.swipe_text);
            }
            else if (this.pointer_type == 9)
            {
                this.SetText(this.dodge_text);
            }
            else if (this.pointer_type == 10)
            {
                this.SetText(this.ramp_text);
            }
            else if (this.pointer_type == 11)
            {
                this.SetText(this.turn_text);
            }
            else
            {
                UnityEngine.Debug.LogError(RuntimeServices.op_Addition("Don't know what to put for text on pointer type: ", (object)this.pointer_type));
            }

            switch (this.pointer_type)
            {
                // Types 7, 8, 9 and 11 show the pointer at full alpha, stop the glide and start
                // DoSwipe; keep_on blocks the fade timer until the coroutine finishes.
                case 8:
                case 7:
                case 9:
                case 11:
                    this.ShowPointer();
                    this.StartCoroutine(this.DoSwipe());
                    this.ready_flag = false;
                    this.keep_on = true;
                    break;
            }
        }

        // Glides toward end_pos at speed units per second and snaps to it once within 5 units.
        // With speed 5 and a 50-unit gap, it takes about 9 seconds before the snap.
        if (this.ready_flag)
            if (!(UnityEngine.Vector3.Distance(this.end_pos, this.gameObject.transform.localPosition) <= 5f))
            {
                direction = this.end_pos - this.gameObject.transform.localPosition;
                direction.Normalize();
                this.gameObject.transform.localPosition = this.gameObject.transform.localPosition +
                                                          direction *
                                                          this.speed * UnityEngine.Time.deltaTime;
            }
            else
            {
                this.gameObject.transform.localPosition = this.end_pos;
                this.ready_flag = false;
            }

        if (this.fade_flag)
        {
            // Alpha falls by fade_rate per second, so with the default of 3 a full sprite fades in
            // about a third of a second. The last step clamps alpha to 0 and stops the fade.
            float a3 = this.texture.color.a - UnityEngine.Time.deltaTime * this.fade_rate;
            UnityEngine.Color a = this.texture.color;
            a.a = a3;
            this.texture.color = a;

            if (this.texture.color.a < 0)
            {
                int z = 0;
                a = this.texture.color;
                a.a = z;
                this.texture.color = a;
                this.fade_flag = false;
            }
        }

        // Once duration seconds have passed since start_timer, the pointer begins fading and the
        // caption clears; enable_timer is dropped so this fires only once.
        if (UnityEngine.Time.time - start_timer > duration && this.enable_timer &&
            !this.keep_on)
        {
            this.fade_flag = true;
            this.enable_timer = false;
            if ((bool)this.tutorial_text)
                this.tutorial_text.text = string.Empty;
        }
    }

    /// <summary>
    /// Always stores the new duration. With reset set, it also restarts the clock, stops any fade
    /// and glide, and restores full alpha, but it leaves enable_timer to the action step or
    /// DoSwipe.
    /// </summary>
    public virtual void SetDuration(float time, bool reset)
    {
        UnityEngine.Color color;
        this.duration = time;
        if (!reset) return;

        this.start_timer = UnityEngine.Time.time;
        this.fade_flag = false;
        this.ready_flag = false;
        int a = 1;

        color = this.texture.color;
        color.a = a;
        this.texture.color = color;
    }

    public virtual void StartFade()
    {
        this.fade_flag = true;
        if ((bool)this.tutorial_text)
            this.tutorial_text.text = string.Empty;
    }

    public virtual void ShowPointer()
    {
        int a = 1;
        UnityEngine.Color color;

        color = this.texture.color;
        color.a = a;
        this.texture.color = color;
    }

    /// <summary>
    /// Puts the pointer back in its home pose and then starts the glide toward end_pos.
    /// </summary>
    public virtual void ReadyPointer()
    {
        this.ResetPointer();
        this.ready_flag = true;
    }

    /// <summary>
    /// Skips the glide by placing the pointer at end_pos, and leaves the rest to Update through
    /// action_flag.
    /// </summary>
    public virtual void DoPointer(TutorialType type)
    {
        this.pointer_type = (int)type;
        this.ready_flag = false;
        this.gameObject.transform.localPosition = this.end_pos;
        this.action_flag = true;
    }

    public virtual void SetText(string text)
    {
        if ((bool)this.tutorial_text)
            this.tutorial_text.text = text;
    }

    /// <summary>
    /// Clears every flag except keep_on, so a swipe in progress still holds the pointer up.
    /// </summary>
    public virtual void ResetPointer()
    {
        this.texture.spriteName = this.ready_texture;
        this.gameObject.transform.localPosition = this.start_pos;
        this.ShowPointer();
        this.ready_flag = false;
        this.action_flag = false;
        this.fade_flag = false;
        this.enable_timer = false;
    }

    /// <summary>
    /// Raises the pointer to y 270, then replays swipeAnimation every clip length plus 2 seconds
    /// while CombatHUD reports the tutorial active. Afterwards it releases keep_on and restarts the
    /// timer with a 1-second duration, so the pointer starts fading one second later.
    /// </summary>
    public virtual IEnumerator DoSwipe()
    {
        int a = 270;
        UnityEngine.Vector3 position = this.gameObject.transform.localPosition;
        position.y = a;
        this.gameObject.transform.localPosition = position;

        while (CombatHUD.Instance().tutorialActive)
        {
            this.swipeAnimation.Play();
            yield return new UnityEngine.WaitForSeconds(this.swipeAnimation.clip.length + 2f);
        }

        this.swipeAnimation.Stop();
        this.keep_on = false;
        this.start_timer = UnityEngine.Time.time;
        this.SetDuration(1f, false);
        this.enable_timer = true;
    }

    public virtual void Main()
    {
    }
}

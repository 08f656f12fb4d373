/*
 * Drives one timing target. While untapped, it shrinks over its lifetime and shifts its spike and
 * ring colours through green, yellow and red bands; if it is not hit before RedEnd, it reports a
 * fail to TargetEventManager. A hit, by click or by the Space or JoystickButton0 key, adds points
 * on TargetEventManager according to how early it came, hides the spikes and disables the
 * collider. After a hit the target spins, grows and fades its ring until Reset. Reset returns the
 * target to the origin, and Update does nothing while the target's x position is 0, so a reset
 * target waits until it is placed elsewhere. Update and OnClick both return early while
 * PlayerController.isPaused is set.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class TurtleTimeTargetScript : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Receives tap counts, performance points and fail notices from this target.
    /// </summary>
    public TargetEventManager TargetEventManager;
    public UnityEngine.GameObject BigSpikes;
    public UnityEngine.GameObject SmallSpikes;
    public UnityEngine.GameObject FailSprite;
    public UnityEngine.AudioClip GrowSound;
    public UnityEngine.AudioClip TapSound;
    public UnityEngine.AudioClip FailSound;
    public UnityEngine.Collider MyCollider;
    public UITexture BigSpike1;
    public UITexture BigSpike2;
    public UITexture BigSpike3;
    public UITexture SmallSpike1;
    public UITexture SmallSpike2;
    public UITexture SmallSpike3;
    public UITexture Ring;
    /// <summary>
    /// Set when the target expires; FailTimer then counts seconds so the fail sprite can be moved
    /// back to the origin after one second.
    /// </summary>
    bool Fail;
    private bool Tapped;
    private bool TypeBScaled;
    /// <summary>
    /// Seconds of scaled time since the last Reset, compared with GoldEnd, GreenEnd, YellowEnd and
    /// RedEnd to pick the colour band, the score and the fail point.
    /// </summary>
    private float Lifetime;
    private float FailTimer;
    private int Performance;
    /// <summary>
    /// Accumulated z angles of the two spike groups, which turn in opposite directions; Reset
    /// returns them to -90 and 90, matching the constructor.
    /// </summary>
    private float BigSpikeRotation;
    private float SmallSpikeRotation;

    public TurtleTimeTargetScript()
    {
        BigSpikeRotation = -90f;
        SmallSpikeRotation = 90f;
        TypeBScaleFactor = 0.5f;
        StartSize = 1f;
        EndSize = 0.2f;
        GrowthSpeed = 10f;
        FadeSpeed = 10f;
    }

    public virtual void OnEnable()
    {
        // Reset writes the scale from StartSize before the TypeB scaling below, so the scale it
        // sets on the first enable is unscaled; Update recomputes the scale from the scaled values
        // on the next untapped frame.
        this.Reset();

        // Scaling happens only on the first enable, so a TypeB target that is re-enabled keeps
        // its scaled StartSize and EndSize. For example, with a factor of 0.5, StartSize goes
        // 1, then stays 0.5.
        if (this.TypeB && !this.TypeBScaled)
        {
            this.StartSize *= this.TypeBScaleFactor;
            this.EndSize *= this.TypeBScaleFactor;
            this.TypeBScaled = true;
        }

        // The fail sprite is hidden on each enable and shown again only when the target expires.
        this.FailSprite.SetActive(false);

        // The four band ends are read from the game data constants. The band tests in Update and
        // OnClick check from RedEnd downwards, so they expect the ends to rise in the order Gold,
        // Green, Yellow, Red.
        if (!(null == GameDataManager.Instance().floatConstants["PERFECT_TIME_END"]))
            this.GoldEnd = GameDataManager.Instance().floatConstants["PERFECT_TIME_END"];
        if (!(null == GameDataManager.Instance().floatConstants["GREAT_TIME_END"]))
            this.GreenEnd = GameDataManager.Instance().floatConstants["GREAT_TIME_END"];
        if (!(null == GameDataManager.Instance().floatConstants["GOOD_TIME_END"]))
            this.YellowEnd = GameDataManager.Instance().floatConstants["GOOD_TIME_END"];
        if (!(null == GameDataManager.Instance().floatConstants["OK_TIME_END"]))
            this.RedEnd = GameDataManager.Instance().floatConstants["OK_TIME_END"];
    }

    public virtual void Update()
    {
        if (PlayerController.isPaused)
            return;

        // An x position of exactly 0 marks an idle target: Reset puts the target at the origin,
        // and nothing below runs until it is moved.
        if (this.transform.position.x != 0)
        {
            if (this.Fail)
            {
                this.FailTimer += UnityEngine.Time.deltaTime;

                // After more than a second the fail sprite is moved to the origin; it is not
                // deactivated here.
                if (this.FailTimer > 1)
                {
                    this.FailSprite.transform.position = new UnityEngine.Vector3(0, 0, 0);
                    this.Fail = false;
                }
            }

            if (!this.Tapped)
            {
                // Lifetime is exactly 0 only on the first frame after Reset, so the grow sound
                // plays once per cycle.
                if (0 == this.Lifetime)
                    TSGame.GetInstance().PlaySound(this.gameObject, this.GrowSound, true, false, false);

                UnityEngine.GameObject a2 = PlayerDataFunctions.GetPlayerObject();

                // When the player's animation target is named Leo, time runs faster by the
                // LEO_TURTLETIME_MOD fraction: with TransitionSpeed 1 and a modifier of 0.5,
                // Lifetime gains 1.5 per second instead of 1.
                if (((PlayerDataFunctions)a2.GetComponent(typeof(PlayerDataFunctions))).animationTarget
                        .gameObject.transform.name == "Leo")
                    this.Lifetime += UnityEngine.Time.deltaTime * (this.TransitionSpeed + this.TransitionSpeed * GameDataManager.Instance().floatConstants["LEO_TURTLETIME_MOD"]);
                else
                    this.Lifetime += UnityEngine.Time.deltaTime * this.TransitionSpeed;

                // Uniform scale is EndSize + StartSize × (1 − Lifetime / RedEnd), and the same
                // value is written to x, z and y. With StartSize 1, EndSize 0.2 and RedEnd 2, the
                // scale is 1.2 at Lifetime 0, 0.7 at 1 and 0.2 at RedEnd.
                float a4 = this.EndSize + (this.StartSize - this.StartSize * (this.Lifetime / this.RedEnd));
                UnityEngine.Vector3 a3 = this.transform.localScale;
                a3.x = a4;
                this.transform.localScale = a3;
                a4 = this.EndSize + (this.StartSize - this.StartSize * (this.Lifetime / this.RedEnd));
                a3 = this.transform.localScale;
                a3.z = a4;
                this.transform.localScale = a3;
                a4 = this.EndSize + (this.StartSize - this.StartSize * (this.Lifetime / this.RedEnd));
                a3 = this.transform.localScale;
                a3.y = a4;
                this.transform.localScale = a3;

                // Past RedEnd the target fails: the fail sprite appears where the target was,
                // Reset moves the target to the origin, and TargetEventManager is told of the
                // fail.
                if (this.Lifetime > this.RedEnd)
                {
                    this.FailSprite.transform.position = this.transform.position;
                    this.FailSprite.SetActive(true);
                    this.Fail = true;
                    this.FailTimer = 0;
                    this.Reset();
                    this.TargetEventManager.DoFail();
                    TSGame.GetInstance().PlaySound(this.gameObject, this.FailSound, true, false, false);
                }
                else if (this.Lifetime > this.YellowEnd)
                {
                    // Bands run from latest to earliest: red after YellowEnd, yellow after
                    // GreenEnd, and darker green after GoldEnd. At or before GoldEnd, the bright
                    // green set by Reset remains.
                    this.BigSpike1.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.BigSpike2.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.BigSpike3.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.SmallSpike1.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.SmallSpike2.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.SmallSpike3.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                    this.Ring.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                }
                else if (this.Lifetime > this.GreenEnd)
                {
                    this.BigSpike1.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.BigSpike2.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.BigSpike3.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.SmallSpike1.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.SmallSpike2.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.SmallSpike3.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                    this.Ring.color = new UnityEngine.Color(1f, 1f, 0f, 1f);
                }
                else if (this.Lifetime > this.GoldEnd)
                {
                    this.BigSpike1.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.BigSpike2.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.BigSpike3.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.SmallSpike1.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.SmallSpike2.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.SmallSpike3.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                    this.Ring.color = new UnityEngine.Color(0f, 0.75f, 0f, 1f);
                }

                // The two spike groups turn in opposite directions at RotationSpeed degrees per
                // second.
                this.BigSpikeRotation += UnityEngine.Time.deltaTime * this.RotationSpeed;
                float a5 = this.BigSpikeRotation;
                a3 = this.BigSpikes.transform.eulerAngles;
                a3.z = a5;
                this.BigSpikes.transform.eulerAngles = a3;
                this.SmallSpikeRotation -= UnityEngine.Time.deltaTime * this.RotationSpeed;
                float a6 = this.SmallSpikeRotation;
                a3 = this.SmallSpikes.transform.eulerAngles;
                a3.z = a6;
                this.SmallSpikes.transform.eulerAngles = a3;
            }
            else
            {
                // After a hit the spikes spin ten times as fast, while the whole target grows by
                // GrowthSpeed per second on each axis.
                this.BigSpikeRotation += UnityEngine.Time.deltaTime * this.RotationSpeed * 10;
                float a7 = this.BigSpikeRotation * 10;
                UnityEngine.Vector3 a8 = this.BigSpikes.transform.eulerAngles;
                a8.z = a7;
                this.BigSpikes.transform.eulerAngles = a8;
                this.SmallSpikeRotation -= UnityEngine.Time.deltaTime * this.RotationSpeed * 10;
                float a9 = this.SmallSpikeRotation * 10;
                UnityEngine.Vector3 a10 = this.SmallSpikes.transform.eulerAngles;
                a10.z = a9;
                this.SmallSpikes.transform.eulerAngles = a10;
                float a11 = this.transform.localScale.x + UnityEngine.Time.deltaTime * this.GrowthSpeed;
                UnityEngine.Vector3 a12 = this.transform.localScale;
                a12.x = a11;
                this.transform.localScale = a12;
                a11 = this.transform.localScale.z + UnityEngine.Time.deltaTime * this.GrowthSpeed;
                a12 = this.transform.localScale;
                a12.z = a11;
                this.transform.localScale = a12;
                a11 = this.transform.localScale.y + UnityEngine.Time.deltaTime * this.GrowthSpeed;
                a12 = this.transform.localScale;
                a12.y = a11;
                this.transform.localScale = a12;
                // The ring fades by FadeSpeed per second; with the default of 10 it drops from
                // full alpha to below zero in about a tenth of a second, and Reset then starts the
                // next cycle at the origin.
                float a13 = this.Ring.color.a - UnityEngine.Time.deltaTime * this.FadeSpeed;
                UnityEngine.Color a14 = this.Ring.color;
                a14.a = a13;
                this.Ring.color = a14;
                if (this.Ring.color.a < 0)
                    this.Reset();
            }

            // Keyboard and gamepad presses hit only while the target is active. Presses after a
            // hit are ignored until Reset clears Tapped.
            if (!this.Tapped && (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.JoystickButton0)))
                this.OnClick();
        }
    }

    /// <summary>
    /// Scores a hit by incrementing TargetsTapped and adding points by band: 4 at or before
    /// GoldEnd, 3 up to GreenEnd, 2 up to YellowEnd and 1 after that. For example, with GoldEnd
    /// 0.5, a hit at Lifetime 0.3 adds 4. Setting Tapped switches Update to the spin-and-fade
    /// branch.
    /// </summary>
    public virtual void OnClick()
    {
        if (PlayerController.isPaused)
            return;

        this.TargetEventManager.TargetsTapped = this.TargetEventManager.TargetsTapped + 1;
        TSGame.GetInstance().PlaySound(this.gameObject, this.TapSound, true, false, false);
        this.Tapped = true;

        if (this.Lifetime > this.YellowEnd)
            this.TargetEventManager.Performance = this.TargetEventManager.Performance + 1;
        else if (this.Lifetime > this.GreenEnd)
            this.TargetEventManager.Performance = this.TargetEventManager.Performance + 2;
        else if (this.Lifetime > this.GoldEnd)
            this.TargetEventManager.Performance = this.TargetEventManager.Performance + 3;
        else
            this.TargetEventManager.Performance = this.TargetEventManager.Performance + 4;

        // Only the spikes are made transparent. The ring keeps its colour so the fade in Update
        // runs from its current alpha, and the collider stays disabled until Reset enables it
        // again.
        int a = 0;
        UnityEngine.Color a2 = this.BigSpike1.color;
        a2.a = a;
        this.BigSpike1.color = a2;
        a2 = this.BigSpike2.color;
        a2.a = a;
        this.BigSpike2.color = a2;
        a2 = this.BigSpike3.color;
        a2.a = a;
        this.BigSpike3.color = a2;
        a2 = this.SmallSpike1.color;
        a2.a = a;
        this.SmallSpike1.color = a2;
        a2 = this.SmallSpike2.color;
        a2.a = a;
        this.SmallSpike2.color = a2;
        a2 = this.SmallSpike3.color;
        a2.a = a;
        this.SmallSpike3.color = a2;
        this.MyCollider.enabled = false;
    }

    /// <summary>
    /// Returns the target to its starting pose: spikes at -90 and 90 degrees, position at the
    /// origin, scale StartSize on every axis, collider enabled, Lifetime 0, not tapped, and all
    /// spikes and the ring opaque bright green.
    /// </summary>
    public virtual void Reset()
    {
        int a = -90;
        UnityEngine.Vector3 a2 = this.BigSpikes.transform.eulerAngles;
        a2.z = a;
        this.BigSpikes.transform.eulerAngles = a2;
        int a3 = 90;
        a2 = this.SmallSpikes.transform.eulerAngles;
        a2.z = a3;
        this.SmallSpikes.transform.eulerAngles = a2;
        this.transform.position = new UnityEngine.Vector3(0, 0, 0);
        float a4 = this.StartSize;
        a2 = this.transform.localScale;
        a2.x = a4;
        this.transform.localScale = a2;
        a4 = this.StartSize;
        a2 = this.transform.localScale;
        a2.z = a4;
        this.transform.localScale = a2;
        a4 = this.StartSize;
        a2 = this.transform.localScale;
        a2.y = a4;
        this.transform.localScale = a2;
        this.MyCollider.enabled = true;
        this.Lifetime = 0;
        this.BigSpikeRotation = -90;
        this.SmallSpikeRotation = 90;
        this.Tapped = false;
        this.BigSpike1.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.BigSpike2.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.BigSpike3.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.SmallSpike1.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.SmallSpike2.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.SmallSpike3.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
        this.Ring.color = new UnityEngine.Color(0f, 1f, 0f, 1f);
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Multiplies real time into Lifetime, so the band ends below are measured in this scaled time.
    /// </summary>
    public float TransitionSpeed;
    public float GoldEnd;
    public float GreenEnd;
    public float YellowEnd;
    public float RedEnd;
    public float TypeBScaleFactor;
    public float StartSize;
    public float EndSize;
    /// <summary>
    /// Degrees per second for the spike spin; tapped targets use ten times this rate.
    /// </summary>
    public float RotationSpeed;
    public float GrowthSpeed;
    public float FadeSpeed;
    public bool TypeB;
}

/*
 * Runs a spinning collectible that, on touching the Player-tagged collider, spawns a sparkle,
 * plays a sound and returns itself to a pool. OnEnable fetches the player on each activation,
 * which Start and Update rely on. Each release tries the named TALROLORObjectRecycler pool first
 * and falls back to ObjectRecycler.Release.
 */
using System;

[Serializable]
public class PickUpScript : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Defaults: spin on, yaw starting at 90 degrees, and a fixed 270-degree x tilt used as the
    /// pitch in Update.
    /// </summary>
    public PickUpScript() {
        spin_flag = true;
        Spin = 90;
        spin_angle = 270;
    }

    public UnityEngine.GameObject PickUpSparkle;

    public UnityEngine.AudioClip PickUpSound;

    public UnityEngine.AudioClip[] sound_list;

    public virtual void Start()
    {
        if (targetPlayer != (UnityEngine.MonoBehaviour)null) {
            // Start runs once per object, so a pooled pickup is widened only once; a radius of 1
            // with a mod of 0.5 becomes 1.5.
            if (CharacterSelectScript.Character == 4) {
                ((UnityEngine.SphereCollider)((UnityEngine.Component)transform).GetComponent(typeof(UnityEngine.SphereCollider))).radius = ((UnityEngine.SphereCollider)((UnityEngine.Component)transform).GetComponent(typeof(UnityEngine.SphereCollider))).radius * (1 + GameDataManager.Instance().floatConstants["MIKE_RANGE_MOD"]);
            }
        }
    }

    public virtual void OnEnable()
    {
        // Refreshed on every enable so a recycled pickup sees the current player object.
        targetPlayer = PlayerDataFunctions.GetPlayerObject();
        if (targetPlayer != (UnityEngine.MonoBehaviour)null) {
            playerScript = (PlayerDataFunctions)(targetPlayer.GetComponent(typeof(PlayerDataFunctions)));
        }
    }

    public bool spin_flag;

    private int Spin;

    public int spin_angle;

    private PlayerDataFunctions playerScript;

    private UnityEngine.GameObject targetPlayer;

    public virtual void Update()
    {
        if (PlayerController.isPaused || (targetPlayer == (UnityEngine.MonoBehaviour)null)) {
            return;
        }
        if (spin_flag) {
            // Yaw advances 3 degrees per frame whatever the frame time: 90, 93, 96 after two
            // frames.
            Spin += 3;
            transform.eulerAngles = new UnityEngine.Vector3(((float)spin_angle), ((float)Spin), 0f);
        }
        if (VanController.Instance != (UnityEngine.MonoBehaviour)null) {
        } else {
            // Released once the player is more than 10 units ahead in z, e.g. player at 25 and
            // pickup at 14, but only when no VanController exists.
            if ((targetPlayer.transform.position.z - transform.position.z) > 10) {
                if (TALROLORObjectRecycler.Instance.IsPoolRegistered(name)) {
                    TALROLORObjectRecycler.Instance.FreeInstance(name, gameObject);
                } else {
                    ObjectRecycler.Release(gameObject);
                }
            }
        }
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.CompareTag("Player")) {
            ObjectRecycler.Fetch(PickUpSparkle, transform.position, UnityEngine.Quaternion.identity);
            if (TSGame.GetInstance()) {
                if (sound_list.Length != 0) {
                    // Wraps the shared coin sound index to 0 when it runs past this list; the clip
                    // itself is chosen at random.
                    if (PlayerDataFunctions.coin_sound_index >= sound_list.Length) {
                        PlayerDataFunctions.coin_sound_index = 0;
                    }
                    UnityEngine.AudioSource.PlayClipAtPoint(sound_list[UnityEngine.Random.Range(0, sound_list.Length)], transform.position);
                } else {
                    TSGame.GetInstance().PlaySound(((UnityEngine.Component)(this)).gameObject, PickUpSound, true, false, false);
                }
            }
            if (TALROLORObjectRecycler.Instance.IsPoolRegistered(name)) {
                TALROLORObjectRecycler.Instance.FreeInstance(name, gameObject);
            } else {
                ObjectRecycler.Release(gameObject);
            }
        }
    }

    /// <summary>
    /// Same collection path as OnTriggerEnter, but with no tag or TSGame instance check, and the
    /// random clip comes from TSGame.PlayRandomSound.
    /// </summary>
    public virtual void ForcePickup(UnityEngine.GameObject other)
    {
        ObjectRecycler.Fetch(PickUpSparkle, transform.position, UnityEngine.Quaternion.identity);
        if (sound_list.Length != 0) {
            if (PlayerDataFunctions.coin_sound_index >= sound_list.Length) {
                PlayerDataFunctions.coin_sound_index = 0;
            }
            TSGame.PlayRandomSound(gameObject, sound_list);
        } else {
            TSGame.GetInstance().PlaySound(((UnityEngine.Component)(this)).gameObject, PickUpSound, true, false, false);
        }
        if (TALROLORObjectRecycler.Instance.IsPoolRegistered(name)) {
            TALROLORObjectRecycler.Instance.FreeInstance(name, gameObject);
        } else {
            ObjectRecycler.Release(gameObject);
        }
    }
}

/*
 * Handles a pizza pickup. On touching the Player it credits the score, account and analytics
 * counters and plays audio and a HUD effect. It then either deactivates at once or flies toward
 * the on-screen pizza icon, updates the HUD count and destroys itself. Update dereferences the
 * player object that Start fetches. The two cameras are static and shared by every pizza. The
 * object is also destroyed once the player is 10 units past it in z, or 2.5 seconds after a
 * tracked pickup.
 */
using System;

[Serializable]
public class PizzaManager : UnityEngine.MonoBehaviour
{
    private UnityEngine.GameObject playerObject;

    private PlayerDataFunctions playerScript;

    public float speed;

    public float range;

    public float track_timer;

    private float start_time;

    private UnityEngine.GameObject display_icon;

    private UnityEngine.GameObject display_text;

    private bool start_display_track;

    public UnityEngine.GameObject hud_effect;

    public UnityEngine.AudioClip pizza_sound;

    [NonSerialized]
    private static UnityEngine.Camera cam1;

    [NonSerialized]
    private static UnityEngine.Camera cam2;

    private bool track_flag;

    public bool shouldDieOnPickup;

    public virtual void OnEnable()
    {
        Analytics a = Analytics.GetInstance();
        if (a != (UnityEngine.MonoBehaviour)null) {
            Analytics.pizzaSpawned += 1;
        }
    }

    public PizzaManager() {
        speed = 1f;
        range = 1f;
        track_timer = 1f;
        track_flag = true;
    }

    public virtual void Start()
    {
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = (PlayerDataFunctions)((playerObject.GetComponent(typeof(PlayerDataFunctions))));
        display_icon = PizzaIconMarker.GetMarker();
        display_text = PizzaDisplayMarker.GetMarker();
        if (display_icon != (UnityEngine.MonoBehaviour)null) {
            if (cam1 == (UnityEngine.MonoBehaviour)null) {
                cam1 = global::NGUITools.FindCameraForLayer(display_icon.layer);
            }
        }
        if (cam2 == (UnityEngine.MonoBehaviour)null) {
            cam2 = global::NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    public virtual void Update()
    {
        if (start_display_track) {
            // Flight continues only while tracking is on and the icon and both cameras exist.
            // Otherwise the else branch finishes the pickup at once.
            if (track_flag && (display_icon != (UnityEngine.MonoBehaviour)null) && (cam1 != (UnityEngine.MonoBehaviour)null) && (cam2 != (UnityEngine.MonoBehaviour)null)) {
                UnityEngine.Vector3 worldPos = display_icon.transform.position;
                // Maps the icon's world position to the screen through the icon's camera, then
                // back to world space through this pizza's camera. Pinning x to the player's keeps
                // the motion in y and z only.
                worldPos = cam1.WorldToScreenPoint(worldPos);
                worldPos = cam2.ScreenToWorldPoint(worldPos);
                worldPos.x = playerObject.transform.position.x;
                UnityEngine.Vector3 dir = worldPos - gameObject.transform.position;
                // Moves at speed units per second along the normalised direction. Once within 1.5
                // units, tracking stops and the next frame runs the arrival branch.
                if (UnityEngine.Vector3.Distance(worldPos, gameObject.transform.position) >= 1.5) {
                    dir.Normalize();
                    UnityEngine.Vector3 position = transform.position;
                    position.y += ((dir.y) * speed * UnityEngine.Time.deltaTime);
                    transform.position = position;
                    UnityEngine.Vector3 position2 = transform.position;
                    position2.z += ((dir.z) * speed * UnityEngine.Time.deltaTime);
                    transform.position = position2;
                } else {
                    track_flag = false;
                }
            } else {
                ObjectRecycler.Instantiate(hud_effect, transform.position, UnityEngine.Quaternion.identity);
                ((UILabel)((display_text.GetComponent(typeof(UILabel))))).text = "X " + SaveDataManager.Instance.GetSavedInt("Pizza");
                if (display_icon != (UnityEngine.MonoBehaviour)null) {
                    ((AlphaFadeScript)((display_icon.GetComponent(typeof(AlphaFadeScript))))).StartFade(0);
                }
                ((AlphaFadeTextScript)((display_text.GetComponent(typeof(AlphaFadeTextScript))))).StartFade(0);
                UnityEngine.Object.Destroy(gameObject);
            }
        }
        if ((playerObject.transform.position.z - transform.position.z) > 10) {
            UnityEngine.Object.Destroy(gameObject);
        }
        if (start_display_track) {
            // A tracked pizza that has not arrived 2.5 seconds after pickup is destroyed anyway.
            if ((UnityEngine.Time.time - start_time) > 2.5f) {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.CompareTag("Player")) {
            ScoreManager scoreManager = (ScoreManager)other.GetComponent(typeof(ScoreManager));
            if (scoreManager != (UnityEngine.MonoBehaviour)null) {
                scoreManager.foodCount += 1;
            }
            AccountManager.Instance().AddPizza(1);
            Analytics a = Analytics.GetInstance();
            if (a != (UnityEngine.MonoBehaviour)null) {
                Analytics.PizzaEarnedDuringRun += 1;
                Analytics.pizzaPickedUp += 1;
            }
            if (pizza_sound != (UnityEngine.MonoBehaviour)null) {
                TSGame.GetInstance().PlayOneShot(pizza_sound, 1f, 1f);
            }
            if ((PlayerDataFunctions.vo_manager != (UnityEngine.MonoBehaviour)null)) {
                playerScript.Play_VO(VO_Type.Pizza);
            }
            ObjectRecycler.Instantiate(hud_effect, transform.position, UnityEngine.Quaternion.identity);
            // Pizzas flagged to die are only deactivated. The rest record the pickup time for the
            // timeout and start flying to the icon, spawning hud_effect again on arrival.
            if (shouldDieOnPickup) {
                gameObject.SetActive(false);
            } else {
                start_time = UnityEngine.Time.time;
                start_display_track = true;
            }
        }
    }
}

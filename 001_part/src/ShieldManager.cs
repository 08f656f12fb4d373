/*
 * Runs a timed, spinning shield around the player that knocks away enemies and destroys enemy
 * bullets. Start stamps the start time, and if a van exists it also switches to the van shield and
 * flags the van as shielded; OnDestroy clears that flag. Update counts toward duration, starts
 * blinking 5 seconds before the end, and at expiry clears the player's gadget_object and destroys
 * the shield. SetLevel changes duration, but time is still measured from the Start stamp.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShieldManager : MonoBehaviour
{
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    private ColorBlinkScript blink_script;
    private GameObject enemyObject;
    /// <summary>
    /// Yaw in degrees, starting at 90 and increased by 3 each frame, so the spin rate depends on
    /// frame rate.
    /// </summary>
    private int Spin= 90;
    public float duration= 20f;
    public float duration_level2= 40f;
    public float duration_level3= 60f;
    public int current_level= 1;
    private float startTime;
    public GameObject spawn_effect;
    public GameObject shield_effect;
    private bool spawnFlag;
    public AudioClip shield_sound;
    public AudioClip[] laser_hits;
    public AudioClip despawn_sound;
    public GameObject vanShield;
    public GameObject personShield;
    
    public new virtual void Start (  ) 
    
    {
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = ( PlayerDataFunctions ) playerObject.GetComponent( typeof( PlayerDataFunctions ) ) ;
        startTime = Time.time;
        spawnFlag = false;
        GetComponent<AudioSource>().loop = true;
        TSGame.GetInstance().PlaySound( base.gameObject, shield_sound, false, false, false ) ;
        blink_script = ( ColorBlinkScript ) gameObject.GetComponentInChildren( typeof( ColorBlinkScript ) ) ;
        if (VanController.Instance != null)
        	HandleVanTransition();
    }
    
    /// <summary>
    /// Level 2 sets 40 seconds and level 3 sets 60. Any other level leaves duration as it is, so
    /// setting level 1 does not restore 20.
    /// </summary>
    public virtual  void  SetLevel (  int  level  )  
    {
        current_level = level;
        if (current_level == 2)
        {
            duration=duration_level2;
        } else
        if (current_level == 3){
            duration=duration_level3;
        }
    }

    public virtual void HandleVanTransition()
    {
        vanShield.SetActive(true);
        VanController.Instance.isShielded = true;
        personShield.SetActive(false);
    }

    public virtual void HandleRooftopTransition()
    {
        vanShield.SetActive(false);
        personShield.SetActive(true);
    }

    public virtual void OnDestroy()
    {
        if (VanController.Instance != null)
        VanController.Instance.isShielded = false;
    }
    
    public virtual void Update (   )  {
        Spin+=3;//spin it
        transform.eulerAngles = new Vector3(0, Spin, 0);

        if(!spawnFlag)
        {
            ObjectRecycler.Fetch(spawn_effect, transform.position, Quaternion.identity);
            spawnFlag = true;
        }

        // With duration 20, blinking begins once 15 seconds have passed.
        if(blink_script && Time.time - startTime > duration - 5.0f)
        {
            blink_script.enabled = true;
        }

        if(Time.time - startTime > duration)
        {
            ObjectRecycler.Fetch(spawn_effect, transform.position, Quaternion.identity);
            TSGame.GetInstance().PlaySound( base.gameObject, despawn_sound, true, false, false ) ;
            // Clearing gadget_object lets a new pickup survive, since ShieldPickUpScript destroys
            // itself while the player holds any gadget.
            playerScript.gadget_object = null;
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    
    public virtual void OnTriggerEnter(Collider other)
    {
        // Disables the enemy's collider, applies impulses along the shield's forward (2.5), up
        // (1.5) and right (1.5) axes, and sets the enemy's mass to 1. Driving enemies then take 50
        // damage, while on-foot enemies play a kill reaction with the laser hit clips.
        if(other.gameObject.CompareTag("Enemy") && current_level >= 1)
        {
            enemyObject = other.gameObject;
            enemyObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
            enemyObject.GetComponent<Rigidbody>().AddForce(transform.forward * 2.5f, ForceMode.Impulse);
            enemyObject.GetComponent<Rigidbody>().AddForce(transform.up * 1.5f, ForceMode.Impulse);
            enemyObject.GetComponent<Rigidbody>().AddForce(transform.right * 1.5f, ForceMode.Impulse);
            enemyObject.GetComponent<Rigidbody>().mass = 1.0f;
            if (VanController.Instance != null)
            {
                DrivingEnemyController outv = ( DrivingEnemyController ) other.gameObject.GetComponent( typeof( DrivingEnemyController ) ) ;
                enemyObject = other.gameObject;
                outv.HitByPlayerShot((float) 50);
            }
            else
            {
                ( ( EnemyManager ) other.gameObject.GetComponent( typeof( EnemyManager ) ) ).DoKillReact( laser_hits ) ;
                playerScript.enemyObject = null;
            }
        }
        if(other.gameObject.CompareTag("EnemyBullet") && current_level >= 1)
        {
            ObjectRecycler.Fetch(shield_effect, other.gameObject.transform.position, Quaternion.identity);
            UnityEngine.Object.Destroy(other.gameObject);
        }
        // A bomb is only exploded, not destroyed. Because of the else-if, the obstacle branch is
        // skipped for bomb-tagged objects.
        if (other.gameObject.CompareTag("Bomb") && current_level >= 1) {
            ( ( BombManager ) other.gameObject.GetComponent( typeof( BombManager ) ) ).DoExplosion() ;
            Debug.Log("Bomb Exploded from shield");
            Transform hitObject = other.transform;
            Debug.Log("We hit bomb: " + ComplexGuiUtilities.getFullHierarchyName(hitObject) + " which is located at: " + hitObject.position + ", we are at: " + transform.position);
        }
        else if(other.gameObject.CompareTag("Obstacle"))
        {
            Obstacle obstacle = (Obstacle)other.gameObject.GetComponent(typeof(Obstacle));
            // Deals damage equal to the obstacle's current health.
            if(obstacle != null && obstacle.CurrentHealth != null)
				obstacle.HitByPlayerShot(obstacle.CurrentHealth);
        }
    }
    
    public virtual void Main (  ) 
    {
    }
}

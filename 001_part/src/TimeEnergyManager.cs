using UnityEngine;
/// <summary>
/// Attribute is applied to the class below; the summary comment between them does not change that.
/// </summary>
[System.Serializable]
/// <summary>
/// Boosts the players time wave score multiplier when collected.
/// </summary>
public class TimeEnergyManager : MonoBehaviour
{
    #region Class Variables
    // local references to manager scripts.
    GameObject      playerObject;
    PlayerDataFunctions playerScript;

    // Local variable determining if the object should move towards the player.
    private bool    trackPlayer;
    #endregion

    #region Mono Methods
    public virtual  void    OnEnable()
    {
        // Re-fetched on each enable because pooled pickups are reused across runs.
        playerObject = PlayerDataFunctions.GetPlayerObject();

        if(playerObject != null)
            playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));

        // A re-enabled pickup always starts still until TrackPlayer(true) is called again.
        trackPlayer = false;
    }
    public virtual void  Update ()
    {
        // Basic object following script.
        if(trackPlayer)
        {
            // 20 units a second straight at a point 0.2 above the player; it can overshoot by up
            // to one frame's step once it arrives.
            float speed = 20;
            Vector3 movement_direction = Vector3.zero;
            Vector3 target_position = Vector3.zero;
            // playerObject may be null when OnEnable found no player, and this line would then
            // throw.
            target_position = playerObject.transform.position;
            target_position.y = target_position.y + 0.2f;


            Vector3 dir_to_target = target_position - transform.position;
            // Normalized so the step length depends only on speed and frame time, not on how far
            // away the target is.
            dir_to_target.Normalize();

            movement_direction = dir_to_target * speed * Time.deltaTime;
            transform.position = transform.position + movement_direction;
        }

    }
    /// <summary>
    /// If the player collides with this, this will send a multiplier event to the timewavemanager.
    /// </summary>
    /// <param name="other"></param>
    public virtual void OnTriggerEnter(Collider other)
    {
        
        // Check tag
        if(other.gameObject.CompareTag("Player"))
        {
            
            // ADD ENERGY
           ScoreManager scoreManager;
           // The score step is skipped when there is no ScoreManager, but the multiplier bonus
           // below still runs.
           scoreManager = ScoreManager.instance;
           if (scoreManager != null)
            scoreManager.IncrementTimeCount();
            // Needs playerScript, which stays unset if no player object existed when the pickup
            // was enabled.
            playerScript.StartTimeMultiBonus(1);
            
            // Analytics Tracking
            Analytics analytics = Analytics.GetInstance();
            // The instance only gates the counter; the count itself lives in a static field.
            if(analytics != null)
                Analytics.energyPickedUp++;


        }
    }
    #endregion

    #region Class Methods
    /// <summary>
    /// A helper function used to activate or deactivate following the player.
    /// </summary>
    /// <param name="activate">Whether or not it should track the player.</param>
    public virtual  void    TrackPlayer(bool activate)
    {
        trackPlayer = activate;
    }
    #endregion


}

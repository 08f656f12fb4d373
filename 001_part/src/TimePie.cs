using UnityEngine;


/// <summary>
/// Time pies are objects that fly to the speedometer that boosts the player's speed score.
/// </summary>
[System.Serializable]
public class TimePie : MonoBehaviour
{
    #region Class Variables
    // References to Managers
    private SpeedMeter Meter;

    // Public Variables
    public  float   Timer;
    /// <summary>
    /// Public fields are the designer-set values; the underscored copies below are what the flight
    /// actually changes, so a recycled pie can be restored.
    /// </summary>
    public  int     Value;
    public  bool    MoveRight;
    public  float   Speed;

    // Serialized Variables
    [SerializeField]
    private ParticleSystem[] distEmitters;

    // Private Variables
    private float   _Timer;
    private int     _Value;
    private bool    _MoveRight;
    private float   _Speed;

    // UI
    GameObject speed_display;
    /// <summary>
    /// Shared by all pies and found once, since the UI and player layers don't change during play.
    /// </summary>
    [System.NonSerialized]
    static Camera cam1;
    [System.NonSerialized]
    static Camera cam2;
    // Flags
    private bool hasStarted;        // to see if the Start method ran yet.
    /// <summary>
    /// Stays false until both cameras are found, and Update keeps retrying until then.
    /// </summary>
    private bool isInitialized;     // used to delay initialization until we have everything we need.
    #endregion

    #region Constructor
    /// <summary>
    /// Defaults that serialized Inspector values override.
    /// </summary>
    public TimePie()
    {
        MoveRight = true;
        Speed = 1;

        _MoveRight = true;
        _Speed = 1;
    }
    #endregion

    #region Mono Methods
    /// <summary>
    /// Reinitializes the pie when it is enabled again after Start has run.
    /// </summary>
    public virtual  void    OnEnable()
    {
        var me = this;

        isInitialized = false;

        // Unity calls Start only once per object, so a pie re-enabled from the pool runs Start
        // again by hand; the first enable skips it because Unity will call Start next.
        if (hasStarted)
            me.Start();
    }

    /// <summary>
    /// Initiates the time pies.
    /// Start() is not meant to be overwritten.
    /// </summary>
    private void Start()
    {
        var me = this;

        hasStarted = true;

        me.Initialize();
    }

    /// <summary>
    /// Sets the time pie's rotation, scale and start position for its flight to the speedometer.
    /// </summary>
    private void Initialize()
    {
        SpeedMeter meter = SpeedMeter.GetInstance();
        GameObject player = PlayerDataFunctions.GetPlayerObject();        
        if (meter == null)
            return;

        // Tilted to 90 on x and shrunk to 0.025; arrival resets the scale to 0.060, so every reuse
        // starts small again.
        this.transform.eulerAngles = new Vector3(90, transform.eulerAngles.y, transform.eulerAngles.z);
        this.transform.localScale = 0.025f * Vector3.one;

        if (player != null)
        {
            speed_display = meter.gameObject;

            // Each static camera is looked up only while still null, so the search runs once for
            // all pies.
            if (speed_display != null && cam1 == null)
                cam1 = NGUITools.FindCameraForLayer(speed_display.layer);

            if (cam2 == null)
                cam2 = NGUITools.FindCameraForLayer(player.layer);

            gameObject.transform.position = meter.transform.position;
            if (cam1 != null && cam2 != null)
            {
                // Maps the player's screen position into the UI camera's world, so the pie appears
                // over the player on screen. Meter z is kept, so the pie lies on the UI plane.
                Vector3 camCoords = cam1.ScreenToWorldPoint(cam2.WorldToScreenPoint(player.transform.position));
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, camCoords.y, gameObject.transform.position.z);
                gameObject.transform.position = new Vector3(camCoords.x, gameObject.transform.position.y, gameObject.transform.position.z);
                isInitialized = true;
            }
        }
    }

    /// <summary>
    /// Backup the data.
    /// </summary>
    public virtual  void    OnDisable()
    {
        // Copies the public values into the working fields, so the next flight starts from the
        // designer settings and not from where the last one stopped.
        this._Timer = this.Timer;
        this._Speed = this.Speed;
        this._MoveRight = this.MoveRight;
        this._Value = this.Value;
        
        foreach (ParticleSystem emitter in distEmitters)
        {
            // Emission off and particles cleared so a pooled pie shows no leftover trail when it
            // is reused.
            emitter.enableEmission = false;
            emitter.Clear();
        }
    }
	
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    public virtual void    Update()
    {
        var me = this;
        
        //This object is only a visual, (eye candy), and should not reset player's speed distance.
        if (!isInitialized)
            me.Initialize();

        // Waits idle while the meter, player or cameras are missing.
        if (!isInitialized)
            return;

        if (PlayerController.isPaused)
            return;

        // Turn on particles when the pie has passed a certain Timer.
        foreach (ParticleSystem emitter in distEmitters)
            emitter.enableEmission = this._Timer > this.Timer;


        // Increment timer for particles.
        _Timer += Time.deltaTime;

        
        // Move the pie to the mini map on the up and middle.
        if (_MoveRight == true)
            _Speed -= Time.deltaTime;
        
        // Move pie up.  Moved to the UI position.
        Vector3 dest = speed_display.transform.position;
        Vector3 movementDirection = dest - gameObject.transform.position;
        movementDirection.Normalize();

        // move the object towards the location of the minimap
        transform.position = new Vector3(transform.position.x, transform.position.y + (movementDirection.y * 2.5f * Time.deltaTime), transform.position.z); 
        
        // Move middle.
        transform.position = new Vector3(transform.position.x + (_Speed * Time.deltaTime*10), transform.position.y, transform.position.z); 
        
        //Destroy pie after it had reached it's destination.
        if (gameObject.transform.position.y > dest.y - 0.05f)
        {
            SpeedMeter.fire_particle = true;
            gameObject.transform.localScale = 0.060f * Vector3.one;

            // Goes back to the recycler under this pool key and is not destroyed; OnDisable and
            // OnEnable reset it for reuse.
            TALROLORObjectRecycler.Instance.FreeInstance("TimePie1", gameObject);
        }
    }
    #endregion
}

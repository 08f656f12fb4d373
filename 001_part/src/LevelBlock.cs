using UnityEngine;

/// <summary>
/// A reusable level piece. It reports once when the player is well inside it, and it can clear or
/// shift its obstacles.
/// </summary>
[System.Serializable]
public class LevelBlock : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;

    public Transform obstacleParent;
    public System.Collections.Generic.List<Transform> obstaclesHigh;
    public System.Collections.Generic.List<Transform> obstaclesLow;

    [HideInInspector]
    public float length;
    public Transform playerTrans;
    public Transform myTransform;
    public bool hasMovingCars;

    public bool wasEntered;
    public bool wasExited;
    public int laneShift;
    public bool isBridge;
    public int rowPosition;

    const float targetDistanceToHideOurselves = 10f;
    public LevelBlock()
    {
        hasMovingCars = true;
    }

    /// <summary>
    /// Reset on every enable, so a reused block reports entry again and starts unshifted.
    /// </summary>
    public virtual void OnEnable()
    {
        wasEntered = false;
        wasExited = false;

        obstacleParent.localPosition = Vector3.zero;
        laneShift = 0;
    }

    public virtual void Awake()
    {
        length = Vector3.Distance(startPoint.position, endPoint.position);
        playerTrans = ((VanDriver)VanDriver.Instance).transform;
        myTransform = transform;
        if (!hasMovingCars)
        {
            enabled = false;
        }
        BroadcastMessage("StartMoving", SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void Update()
    {
        if(wasEntered)
        {
            return;
        }
        
        // Fires once the player is more than 10 units along the block's local forward axis.
        // wasEntered limits it to one call per activation.
        if (myTransform.InverseTransformPoint(playerTrans.position).z > targetDistanceToHideOurselves)
        {
            LevelGenerator.instance.OnBlockEntered(this);
            wasEntered = true;
        }
    }

    public virtual bool CheckObstacles(int distToCheck, int vanLane)
    {
        Vector3 playerForward = playerTrans.forward.normalized;
        foreach(Transform trans in obstaclesHigh)
        {
            // Distance along the player's heading. Only entries strictly between 0 and
            // distToCheck*10 units ahead count, e.g. 3 gives 30.
            float toCheck = Vector3.Dot(playerForward, trans.position - playerTrans.position);

            if(toCheck <= 0 || toCheck >= distToCheck * 10)
                continue;

            Obstacle[] obs = trans.GetComponentsInChildren<Obstacle>();
            foreach (Obstacle ob in obs)
            {
                // Returns true on the first obstacle found in the van's lane.
                if (vanLane == ob.GetLane())
                    return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Clears the obstacles within a certain distance.
    /// </summary>
    /// <param name='toClear'>
    /// 360dp is equal to responding one wide screen.
    /// Bare minimum is 360dp * 2 + (bonus) 360dp = 1080dp
    /// by default then our clear distance is going to be 360dp * 4 which is the camera length (distance from player - to the collision layer) + another screen wide of added buffer
    /// 360dp is equal to toClear variable assuming 10dp is equal to one world unit.
    /// </param>
    public virtual void ClearObstacles(int toClear, bool clearRamps)
    {
        int i = 0;

        bool wasFinished = false;
        foreach(Transform trans in obstaclesHigh)
        {
            // A null entry ends the whole pass, and later entries are left as they are.
            if(null == trans)
            {
                return;
            }
            
            Vector3 localPoint = trans.InverseTransformPoint(playerTrans.position);
            
            // While the latest Cleanup result is true, following entries are cleared whatever
            // their distance. toClear 36 reaches 360 units.
            if(wasFinished || Vector3.Distance(playerTrans.position, trans.position) < toClear * 10)
            {
                RowObstacle[] obs = trans.GetComponentsInChildren<RowObstacle>();
                
                foreach (RowObstacle ob  in obs)
                {
                    wasFinished = ob.Cleanup(clearRamps);
                }
                
                ++i;
            }
        }
    }

    public virtual void ShiftObstacles(Side direction)
    {
         Side side = direction;
        // NONE and LEFT both keep the base position. RIGHT moves obstacles 4.5 units along local X
        // and records laneShift 1.
        if(side == Side.NONE || side == Side.LEFT)
        {
            //leave it in place
            obstacleParent.localPosition = Vector3.zero;
            laneShift = 0;
        } else if(side == Side.RIGHT)
        {
            //shift it
            obstacleParent.localPosition = new Vector3(4.5f, 0f, 0f);
            laneShift = 1;
        }
        // Children re-read their positions after the move. With default options, Unity logs an
        // error if no receiver exists.
        BroadcastMessage("ConfirmPositions");
   }
}

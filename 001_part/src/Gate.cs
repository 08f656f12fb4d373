/*
 * Each enable hides the obstacles, recycles earlier pickups, then activates obstacles in one or
 * two distinct random lanes among indices 0 to 2, each possibly with a weighted pickup at its
 * mount. A player collider entering switches to the gate camera and leaving that same collider
 * restores normal driving, using the per-gate times.
 */
using UnityEngine;

[System.Serializable]
public class Gate : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;
    public Obstacle[] obstacles;
    public Transform[] pickUpMounts;

    public string pickUpGroupID;
    public System.Collections.Generic.List<GameObject> pickUps;
    public Collider theOther;

    public float inGateTime; //user can set this and control his own camera movements per gate
    public float outGateTime;

    public Gate()
    {
        pickUps = new System.Collections.Generic.List<GameObject>();
        inGateTime = 0.3f;
        outGateTime = 0.3f;
    }

    public virtual void OnEnable()
    {
        // A null obstacle ends OnEnable early, so no reset or new placement happens for this
        // enable.
        foreach (Obstacle o in obstacles)
            if (o != null && o.gameObject != null)
                o.gameObject.SetActive(false);
            else
                return;

        // Pickups from the previous enable go back to the recycler before the list is replaced.
        foreach (GameObject p in pickUps)
            ObjectRecycler.Release(p);

        pickUps = new System.Collections.Generic.List<GameObject>();

        // Random.Range with ints excludes the max, so numObs is 1 or 2.
        int numObs = Random.Range(1, 3); //this is the max number of lanes being closed, less can be closed due to on the roll rolls
        System.Collections.Generic.List<int> usedNumbers = new System.Collections.Generic.List<int>();
        int prevNumber = 0;

        // Lane indices 0 to 2 are used below, so at least three obstacles are required.
        if (obstacles == null || obstacles.Length <= 2)
        {
            Debug.LogError("Gate " + this.name + " doesn't have any obstacles set up, bailing because this will crash the device");
            return;
        }

        int i = 0;
        while(i < numObs)
        {
            // Rerolls until an unused lane comes up; with at most two of three lanes taken, a free
            // lane remains.
            while(true)
            {
                prevNumber = Random.Range(0, 3);
                if (!usedNumbers.Contains(prevNumber))
                    break;
            }

            usedNumbers.Add(prevNumber);

            obstacles[prevNumber].gameObject.SetActive(true);
            obstacles[prevNumber].SetLane(prevNumber);

                // Each closed lane rolls separately against the configured chance, e.g. 0.5 gives
                // a pickup about half the time.
                if (Random.value < GameDataManager.Instance().floatConstants["GATE_CHANCE_FOR_PICKUP_PER_CLOSED_LANE"])
                {
                    string pickUp = LevelGenerator.instance.GetWeightedObstacleFromGroup(this.pickUpGroupID);

                    GameObject obstacle = null;
                    GameObject pickUpInst = null;

                    if (pickUp == null || !LevelGenerator.instance.preloadedObstacleDict.ContainsKey(pickUp))
                    {
                        Debug.LogError("Trying to laod in object: " + pickUp + " but it doesn't exist!");
                    }
                    else
                    {
                        obstacle = LevelGenerator.instance.preloadedObstacleDict[pickUp];
                        // The pickup sits at the mount with the same lane index, so pickUpMounts
                        // needs at least three entries.
                        pickUpInst = ObjectRecycler.Fetch(obstacle, this.pickUpMounts[prevNumber].position, Quaternion.identity);
                        pickUps.Add(pickUpInst);

                        Obstacle obsInst = (Obstacle)pickUpInst.GetComponent(typeof(Obstacle));
                        if (obsInst != null)
                            obsInst.SetLane(prevNumber);
                    }
                }
            i++;
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            // Remembered so OnTriggerExit reacts only to this collider.
            theOther = collider;
            DrivingCharacterController.Instance.setToGateCamera(inGateTime);
        }
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if(collider == theOther)
            DrivingCharacterController.Instance.setToNormalDrivingCamera(outGateTime);
    }
}

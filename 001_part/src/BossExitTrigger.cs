/*
 * When the player first enters this trigger, lets the energy meter drain again unless a boss is
 * still active; the flag is only cleared in Start, so this fires once per instance.
 */
using UnityEngine;

[System.Serializable]
public class BossExitTrigger : MonoBehaviour
{
    private bool triggerFlag;
    private BossEventManager boss_script;
    private SpeedMeter speed_meter;

    public virtual void Start()
    {
        triggerFlag = false;
        boss_script = BossEventManager.GetInstance();
        speed_meter = (SpeedMeter)ObjectRecycler.GOFind("EnergyMeter").GetComponent(typeof(SpeedMeter));
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !triggerFlag)
        {
            triggerFlag = true;

            //release lock on speed meter
            if (!boss_script.CheckBoss())
            {
                speed_meter.AllowDrain(true);
            }
        }
    }
}

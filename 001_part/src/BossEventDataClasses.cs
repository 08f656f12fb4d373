/*
 * Serializable boss attack data: an Attack_Set holds a list of Boss_Event entries and an index
 * into it that Reset returns to zero.
 */
using UnityEngine;

[System.Serializable]
public class Boss_Event
{	// parameters
	public bool minion_flag;
	public int minion_index;
	public float bomb_distance;
	public float bomb_height;
	public float bomb_scale;
	public float next_event_delay;
	public float next_event_offset;
}

[System.Serializable]
public class Attack_Set
{
	public Boss_Event[] event_list;
	public int event_index;

	public virtual void  Reset ()
	{
		event_index = 0;
	}
}

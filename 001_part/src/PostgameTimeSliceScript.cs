/*
 * Moves this slice toward the "HalfCircle" object at up to 100 units per second on each axis. On
 * arrival it adds one to that object's TabulationScript count, retallies and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class PostgameTimeSliceScript : MonoBehaviour
{
    public GameObject Target = null;
    public TabulationScript TargetScript;

    void Start()
    {
    
        Target = ObjectRecycler.GOFind("HalfCircle");
        TargetScript = (TabulationScript)Target.GetComponent(typeof(TabulationScript));
    
    }

	void Update () {
	    float x = Mathf.MoveTowards(transform.position.x, Target.transform.position.x, 100 * Time.deltaTime);
	    var temp = transform.position;
	    temp.x = x;
	    transform.position = temp;
	
	    float y = Mathf.MoveTowards(transform.position.y, Target.transform.position.y, 100 * Time.deltaTime);
	    temp = transform.position;
	    temp.y = y;
	    transform.position = temp;
	    
	    float z = Mathf.MoveTowards(transform.position.z, Target.transform.position.z, 100 * Time.deltaTime);
	    temp = transform.position;
	    temp.z = z;
	    transform.position = temp;
	    
	    
	    
	    // MoveTowards lands exactly on the target, so exact x equality marks arrival; y and z are
	    // not checked. A slice 300 units away on x arrives in about three seconds.
	    if (transform.position.x == Target.transform.position.x)
	    {
	        TargetScript.TimeSlices++;
	        TargetScript.Tabulate();
	        Destroy(this.gameObject);
	    }
	}
}

/*
 * Keeps a drop shadow under an object. Start spawns the shadow and parents it to the player
 * puppet, the enemy puppet or the object itself. Each Update then casts a ray straight down from
 * that parent to place, scale, and show or hide the shadow. Start must run first, since Update
 * reads the shadow's parent.
 */
using UnityEngine;

[System.Serializable]
public class BlobShadowScript : MonoBehaviour
{
	public GameObject shadow_template;
	private GameObject shadow_object;
	/// <summary>
	/// Only colliders on layer 11 can receive the shadow.
	/// </summary>
	private int col_mask = 1<<11;
	
	private RaycastHit shadow_rayhit;
	private Ray shadow_ray;
	private Vector3 shadow_offset = new Vector3(0,0.001f,0);
	
	
	public float max_scale = 0.05f;		// cylinder model max scale
	public float shadow_distance = 5;	// max distance for spray
	
	// properties
	public bool player_flag = true;		// flag to control if player shadow
	public bool enemy_flag = false;		// flag to control if enemy shadow
	
	public virtual void Start()
	{
		shadow_ray.origin = gameObject.transform.position;
		shadow_ray.direction = new Vector3(0,-1,0);
		
		shadow_object = ObjectRecycler.Instantiate(shadow_template, gameObject.transform.position, Quaternion.identity) as GameObject;
        if (player_flag)	// for player shadows
        {
            shadow_object.transform.parent = ((PlayerDataFunctions)gameObject.GetComponent(typeof(PlayerDataFunctions))).puppet;
            
            //register shadow object with player controller script
			PlayerController playerMover = (PlayerController)gameObject.GetComponent(typeof(PlayerController));
			playerMover.shadow = shadow_object;
        }
        else if (enemy_flag) // for enemy shadows
        {
            shadow_object.transform.parent = ((EnemyManager)gameObject.GetComponent(typeof(EnemyManager))).puppetObject.transform;
        }
        else	// for normal object
        {
            shadow_object.transform.parent = gameObject.transform;
        }
		
		shadow_object.transform.localScale = new Vector3(max_scale,1,max_scale);
	}
	
	public virtual void Update()
	{
		//mirror the parent's position
		shadow_ray.origin = shadow_object.transform.parent.position;
		// The origin is raised 0.5 above the parent, so the reported hit distance includes that
		// extra half unit.
		Vector3 rayOrigin = shadow_ray.origin;
		rayOrigin.y = rayOrigin.y+.5f;
		shadow_ray.origin = rayOrigin;
		
		if(Physics.Raycast(shadow_ray, out shadow_rayhit, shadow_distance, col_mask))
		{
			shadow_object.SetActive(true);
			
			shadow_object.transform.position = shadow_rayhit.point;
			
			// Scale shrinks linearly with distance: with max_scale 0.05 and shadow_distance 5, a
			// hit 2.5 away gives 0.05 * (1 - 0.5) = 0.025, nearing zero at the ray's range.
			float scale_factor = max_scale * (1 - shadow_rayhit.distance/shadow_distance);
			
			shadow_object.transform.localScale = new Vector3(scale_factor,1,scale_factor);
		}
		else
		{
			shadow_object.SetActive(false);
		}
	}
}

/*
 * Two enemy components drive a ranged attack by watching which animation clip is playing and
 * advancing a small state machine each frame. Both read clip names, shot count, flags and
 * projectile prefabs from the EnemyManager on the same object, which Start caches, so Start must
 * run before the first Update. KrangEscapeManager goes from entry to charge to shoot and fires
 * four projectiles at once. KrangRobotManager goes straight from entry to shoot and fires one
 * projectile whose prefab depends on the manager's beam and blast flags. In both, range_ok lets
 * each pass through the shoot clip spend at most one shot.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;


[Serializable]
public class KrangEscapeManager : MonoBehaviour
{
	public Animation animationTarget;
	public AnimationClip charge_anim;
	public float charge_timer = 1;
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private EnemyManager enemyScript;
	public AudioClip laser_shot;
	private bool range_ok = false;

	/// <summary>
	/// Caches the player and manager references; range_ok starts true only for ranged enemies,
	/// though it is set true again whenever an attack begins.
	/// </summary>
	public virtual void Start () 
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
		
		enemyScript = (EnemyManager)gameObject.GetComponent(typeof(EnemyManager));
		
		if(enemyScript.ranged)
		{
			range_ok = true;
		}
	}
	
	/// <summary>
	/// Clears velocity before the impulses so the jump does not add to earlier motion; for a mass
	/// of 1 the result is 1 unit per second forward and 4 up.
	/// </summary>
	public virtual void DoJump () 
	{
		gameObject.GetComponent<Rigidbody>().useGravity = true;
		gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		gameObject.GetComponent<Rigidbody>().AddForce((transform.forward*1), ForceMode.Impulse);					
		gameObject.GetComponent<Rigidbody>().AddForce((transform.up*4), ForceMode.Impulse);
	}
	
	/// <summary>
	/// An attack begins only while the first entry clip plays, attackFlag is set and shots remain;
	/// on that frame the manager's HandleAnimations and HandleLogic are skipped.
	/// </summary>
	public virtual void Update () 
	{		
		if(animationTarget.IsPlaying(enemyScript.entry_anims[0].name) && enemyScript.attackFlag && enemyScript.shotcount != 0)
		{
			animationTarget.Play(charge_anim.name);
			range_ok = true;
		}
		else
		{	
			if(animationTarget.IsPlaying(enemyScript.attack_anim.name) && OnAnimationEnd(enemyScript.attack_anim.name))
			{	
				animationTarget.Play(enemyScript.exit_anim.name);
			}
			
			// With charge_timer 1, the shoot clip starts on the first frame after more than one
			// second of charge.
			if(animationTarget.IsPlaying(charge_anim.name) && OnAnimationTime(charge_anim.name, charge_timer))
			{
				animationTarget.Play(enemyScript.shoot_anim.name);	
			}

			if(animationTarget.IsPlaying(enemyScript.shoot_anim.name))
			{	
				// The shot fires on the first frame past shoot_anim_time_frame; clearing range_ok
				// stops later frames of the same clip from firing again.
				if(OnAnimationTime(enemyScript.shoot_anim.name, enemyScript.shoot_anim_time_frame) && enemyScript.shotcount != 0 && range_ok)
				{	
					this.DoAttack();
					enemyScript.shotcount --;
					range_ok = false;
				}
				
				// Returning to the entry clip lets the first branch start another attack while
				// shotcount stays non-zero.
				if(OnAnimationEnd(enemyScript.shoot_anim.name))
				{
					animationTarget.Play(enemyScript.entry_anims[0].name);
				}
			}
	
			enemyScript.HandleAnimations();
			enemyScript.HandleLogic();
		}
	}
	
	/// <summary>
	/// The comparison is strict, so a state whose time equals its length, for example 2.0 against
	/// 2.0, does not count as ended.
	/// </summary>
	public virtual bool OnAnimationEnd (object animTarget)
	{	
		float length = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].length;
		float time = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].time;

		return time > length;
	}
	
	public virtual bool OnAnimationTime (object animTarget, float timeTarget)
	{	
		float time = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].time;
		return time > timeTarget;
	}

	/// <summary>
	/// Spawns four projectiles around the enemy: at y+0.4 and z-0.5 with no target vector set here,
	/// at y+0.4 and z+0.5 aimed along +z, at y+0.8 aimed up, and at the enemy's own position aimed
	/// down.
	/// </summary>
	public virtual void DoAttack ()
	{
		Projectile projectile = null;
		Vector3 vition;
		vition = default(Vector3);
		Vector3 position = new Vector3(transform.position.x, ((transform.position.y + 0.4f)), (transform.position.z - 0.5f));
		GameObject projectile_object = null;

		// Each spawn goes through ObjectRecycler, and its origin is set to the spawn point.
		projectile_object = ObjectRecycler.Instantiate(enemyScript.Projectile, position, Quaternion.identity);
		projectile = (Projectile)projectile_object.GetComponent(typeof(Projectile));
		projectile.origin = position;

		position = new Vector3(transform.position.x, ((transform.position.y + 0.4f)), (transform.position.z + 0.5f));
		projectile_object = ObjectRecycler.Instantiate(enemyScript.Projectile, position, Quaternion.identity);
		projectile = (Projectile)projectile_object.GetComponent(typeof(Projectile));

		vition = new Vector3(0, 0, 1);
		projectile.SetTargetVector(vition);
		projectile.origin = position;

		position = new Vector3(transform.position.x, ((transform.position.y + 0.8f)), transform.position.z);
		projectile_object = ObjectRecycler.Instantiate(enemyScript.Projectile, position, Quaternion.identity);
		projectile = (Projectile)projectile_object.GetComponent(typeof(Projectile));
		
		vition = new Vector3(0, 1, 0);
		projectile.SetTargetVector(vition);
		projectile.origin = position;
		
		position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		projectile_object = ObjectRecycler.Instantiate(enemyScript.Projectile, position, Quaternion.identity);
		projectile = (Projectile)projectile_object.GetComponent(typeof(Projectile));
		
		vition = new Vector3(0, -1, 0);
		projectile.SetTargetVector(vition);
		projectile.origin = position;
		
		// The sound plays only when a clip is assigned.
		if(laser_shot)	
			TSGame.GetInstance().PlaySound(gameObject, laser_shot, true);
		
		enemyScript.Do_VO(100);
	}

}
[Serializable]
public class KrangRobotManager : MonoBehaviour
{
	public Animation animationTarget;
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private EnemyManager enemyScript;
	public AudioClip laser_shot;
	private bool range_ok = false;

	public virtual void Start () 
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
		
		enemyScript = (EnemyManager)gameObject.GetComponent(typeof(EnemyManager));
		
		if(enemyScript.ranged)
		{
			range_ok = true;
		}
	}
	
	public virtual void DoJump () 
	{
		gameObject.GetComponent<Rigidbody>().useGravity = true;
		gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		gameObject.GetComponent<Rigidbody>().AddForce((transform.forward*1), ForceMode.Impulse);					
		gameObject.GetComponent<Rigidbody>().AddForce((transform.up*4), ForceMode.Impulse);
	}
	
	/// <summary>
	/// Same flow as the escape variant, but without a charge clip, so the attack starts the shoot
	/// clip directly.
	/// </summary>
	public virtual void Update () 
	{		
		if(animationTarget.IsPlaying(enemyScript.entry_anims[0].name) && enemyScript.attackFlag && enemyScript.shotcount != 0)
		{
			animationTarget.Play(enemyScript.shoot_anim.name);
			range_ok = true;
		}
		else
		{	
			if(animationTarget.IsPlaying(enemyScript.attack_anim.name) && OnAnimationEnd(enemyScript.attack_anim.name))
			{	
				animationTarget.Play(enemyScript.exit_anim.name);
			}

			if(animationTarget.IsPlaying(enemyScript.shoot_anim.name))
			{	
				if(OnAnimationTime(enemyScript.shoot_anim.name, enemyScript.shoot_anim_time_frame) && enemyScript.shotcount != 0 && range_ok)
				{	
					this.DoAttack();
					enemyScript.shotcount --;
					range_ok = false;
				}
				
				if(OnAnimationEnd(enemyScript.shoot_anim.name))
				{
					animationTarget.Play(enemyScript.entry_anims[0].name);
				}
			}
	
			enemyScript.HandleAnimations();
			enemyScript.HandleLogic();
		}
	}

	public virtual bool OnAnimationEnd (object animTarget)
	{	
		float length = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].length;
		float time = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].time;

		return time > length;
	}
	
	public virtual bool OnAnimationTime (object animTarget, float timeTarget)
	{	
		float time = animationTarget[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(animTarget, typeof(string))].time;
		return time > timeTarget;
	}
	
	/// <summary>
	/// One projectile is spawned at y+0.4 and z-0.5. The beam prefab wins over the blast prefab
	/// when both flags are set, and both flags are copied onto the Projectile.
	/// </summary>
	public virtual void DoAttack ()
	{
		Projectile projectile = null;
		Vector3 position = new Vector3(transform.position.x, ((transform.position.y + 0.4f)), (transform.position.z - 0.5f));
		GameObject projectile_object = null;

		if(enemyScript.beam)
			projectile_object = ObjectRecycler.Instantiate(enemyScript.BeamWeapon, position, Quaternion.identity);
		else if(enemyScript.blast)
			projectile_object = ObjectRecycler.Instantiate(enemyScript.BlastWeapon, position, Quaternion.identity);
		else
			projectile_object = ObjectRecycler.Instantiate(enemyScript.Projectile, position, Quaternion.identity);

		projectile = (Projectile)projectile_object.GetComponent(typeof(Projectile));
		projectile.origin = position;
		projectile.beam = enemyScript.beam;
		projectile.blast = enemyScript.blast;

		if(laser_shot)	
			TSGame.GetInstance().PlaySound(gameObject, laser_shot, true);
		
		enemyScript.Do_VO(100);
	}

}

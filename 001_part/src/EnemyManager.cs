/*
 * Runs one pooled enemy, from sheet lookup and reuse through its reactions to the player and its
 * return to the pool. Start looks up the enemy's sheet data, then Init caches the player, boss,
 * score and pool objects that the other methods rely on, so Init must run before any of them.
 * HandleLogic and HandleAnimations move the enemy, play its entry, hit and death clips and set
 * deadFlag, while Update carries out push-back and pins animated deaths in place. DoCollisionLogic
 * reads the player's static attack flags to choose a kill, hit, block or attack reaction. A kill
 * awards score, achievements, challenges and loot, and during a boss fight it throws the body at
 * the boss. Once deadFlag is set, HandleLogic calls ResetEnemy, which restores the values captured
 * in Init, deactivates the object and releases its slot in EnemyPoolManager.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Selects which kill counter DoKillReact increments, and Init loads Kraang voice lines for
    /// KraangSoldier.
    /// </summary>
    public EnemyType enemyType;
    /// <summary>
    /// Set when a death or exit clip finishes, when the enemy falls off or when it is left behind;
    /// the next HandleLogic pass then calls ResetEnemy.
    /// </summary>
    public bool deadFlag;
    public bool hitFlag;

    public Animation animationTarget;
    public GameObject Projectile;
    public GameObject BeamWeapon;
    public GameObject BlastWeapon;

    /// <summary>
    /// DoHitReact plays one of these at random; ProcessHitAnims returns to idle once any of them
    /// has run past its length.
    /// </summary>
    public AnimationClip[] hit_anims;
    /// <summary>
    /// Index 0 is used for physics-driven deaths; animated deaths pick from index 1 upward, so
    /// three clips give 1 or 2.
    /// </summary>
    public AnimationClip[] dead_anims;

    public AnimationClip attack_anim;
    public AnimationClip block_anim;
    public AnimationClip shoot_anim;
    public float shoot_anim_time_frame;
    public AnimationClip exit_anim;

    public AudioClip[] hitSounds;
    public AudioClip[] deathSounds;
    /// <summary>
    /// Played when the enemy strikes the player, in the unopposed branch of DoCollisionLogic.
    /// </summary>
    public AudioClip[] hitPlayer;

    private EnemyPoolManager enemyPoolManager;
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    private PlayerController playerEngine;
    private BossEventManager bossEventScript;
    private ScoreManager scoreScript;
    /// <summary>
    /// Captured in Init and restored by ResetEnemy, so a reused enemy comes back at its configured
    /// health.
    /// </summary>
    private int original_hitpoints;

    public GameObject trigger;
    private EnemyTriggerManager trigger_script;
    /// <summary>
    /// True during a non-physics death clip; Update then zeroes velocity every frame to hold the
    /// body still.
    /// </summary>
    private bool animated_death;
    /// <summary>
    /// Gates the ranged chase velocity in HandleLogic; reaching attack range clears it, as do Init
    /// and ResetEnemy.
    /// </summary>
    private bool motionFlag;
    public bool attackFlag;
    public int shotcount;
    private int original_shotcount;
    /// <summary>
    /// Extra hits the enemy absorbs: CheckHitPoints reports a kill only once this is already zero,
    /// so a value of 2 dies on the third hit.
    /// </summary>
    public int hitpoints;
    /// <summary>
    /// Nonzero marks a floating enemy: SetupEnemy turns gravity off and lifts it one unit, and the
    /// pool sets 1 for hover and escape pod spawns.
    /// </summary>
    public float hover_level;
    public float speed;
    public bool melee;
    public bool ranged;
    public bool beam;
    public bool blast;

    public GameObject puppetObject;

    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> enemy_vo;

    /// <summary>
    /// SetBTAnimSpeed acts on this clip unless it is the empty string.
    /// </summary>
    public string current_btclip;

    /// <summary>
    /// Index 0 doubles as the idle loop that hit, block and entry clips return to.
    /// </summary>
    public AnimationClip[] entry_anims;
    /// <summary>
    /// Set by the pool from the spawn's entry list; 0 plays idle at once, and any other index waits
    /// for the player to come within entry_activation_distance.
    /// </summary>
    public int entry_index;
    public float entry_activation_distance = 7.0f;
    /// <summary>
    /// Ranged enemies switch to attacking when they are less than this far ahead of the player in
    /// z.
    /// </summary>
    public float enemy_ranged_attack_distance = 5.0f;

    public GameObject weaponTrail;

    public int player_react_type;

    private float push_back_force = -2.5f;
    /// <summary>
    /// How far along +z DoHitReact places the enemy and its push-back target.
    /// </summary>
    public float push_back_distance = 1.0f;
    public float push_back_speed = 10.0f;
    /// <summary>
    /// Raised by DoHitReact and cleared by Update once the enemy sits on push_back_target.
    /// </summary>
    private Boolean push_back_flag;
    private Vector3 push_back_target;

    // EjectableAsset Type Stuff
    public GameObject gun_object;
    public GameObject backpack_object;
    public Boolean gun_visible;
    public Boolean backpack_visible;


	// New Enemy Type Stuff
	
	public string enemySheetId = null;
	/// <summary>
	/// Left null when enemySheetId is not in the sheets; DoKillReact then skips achievement and
	/// challenge notices and requests loot with a null group.
	/// </summary>
	private EnemyData ourData = null;



    /// <summary>
    /// Unity writes serialized inspector values over these defaults after construction.
    /// </summary>
    public EnemyManager()
    {
        enemyType = EnemyType.None;
        shoot_anim_time_frame = .1f;
        shotcount = 1;
    }


    // This is Required just after instantiate to "register" the enemy in our
    // Session stats.

    private void OnEnable()
    {
        // Runs on every activation, including each reuse by the pool, and reports only when an
        // Analytics instance exists.
        Analytics am = Analytics.GetInstance();
        if (am != null)
        {
            Analytics.NewEnemySpawned(name);
            float d = SpeedMeter.instance.getSubSpeedDamageAmountForType(1);
            Analytics.NewBossMissedPlayer(name,(int) d);
        }

    }

    public virtual void Start()
    {
		// A missing sheet id only logs an error and leaves ourData null; Init still runs.
		if (!GameDataManager.Instance().enemiesData.ContainsKey(enemySheetId))
			Debug.LogError("EnemyManager: " + this.name + " has a enemy sheet ID defined, but there is no obstacle with the id: " + enemySheetId + " in the sheets!");
		else
			ourData = GameDataManager.Instance().enemiesData[enemySheetId];
		
        // Changed this to Start from PlayerDataFunctions because now the start is controlled in the State Machine.
        Init();
    }

    virtual public void Init()
    {
        deadFlag = false;
        hitFlag = false;

        // Reaction, effect and scoring methods use these cached components, so they assume Init
        // has already run.
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
        playerEngine = (PlayerController)playerObject.GetComponent(typeof(PlayerController));
        bossEventScript = BossEventManager.GetInstance();
        scoreScript = (ScoreManager)playerObject.GetComponent(typeof(ScoreManager));
        enemyPoolManager = EnemyPoolManager.GetInstance();

        // trigger_script is set only when a trigger object exists; later uses test either trigger
        // or trigger_script first.
        if (trigger)
            trigger_script = (EnemyTriggerManager)trigger.GetComponent(typeof(EnemyTriggerManager));

        motionFlag = false;
        attackFlag = false;
        // Snapshots are taken here so that ResetEnemy can restore hitpoints and shot count after
        // combat has reduced them.
        original_hitpoints = hitpoints;

        original_shotcount = shotcount;

        DeactivateWeaponTrail();

        SetupDetailObjects();

        // Only Kraang soldiers get voice lines, and only when a VO manager is present; for other
        // types enemy_vo keeps its serialized value.
        if (enemyType == EnemyType.KraangSoldier)
        {
            if (PlayerDataFunctions.vo_manager)
                enemy_vo = PlayerDataFunctions.vo_manager.vo_kraang_enemies;
        }
    }

    /// <summary>
    /// Shows or hides the optional gun and backpack renderers to match their flags; an absent
    /// object is skipped.
    /// </summary>
    virtual public void SetupDetailObjects()
    {
        // Eject The gun
        if (gun_object)
        {
            if (gun_visible)
                gun_object.GetComponent<Renderer>().enabled = true;
            else
                gun_object.GetComponent<Renderer>().enabled = false;
        }
        // Eject the Backpack:
        if (backpack_object)
        {
            if (backpack_visible)
                backpack_object.GetComponent<Renderer>().enabled = true;
            else
                backpack_object.GetComponent<Renderer>().enabled = false;
        }
        
    }

    virtual public void SetBTAnimSpeed(float speed)
    {
        if (current_btclip != string.Empty)
            animationTarget[current_btclip].speed = speed;
    }

    virtual public void ChooseRandomShot()
    {
        // The integer Range excludes 3, so 0 sets beam, 1 sets blast and 2 leaves both as they
        // were, each one time in three; nothing here clears them, which is NormalShot's job.
        int shot = UnityEngine.Random.Range(0, 3);
        if (shot == 0)
            beam = true;
        else if (shot == 1)
            blast = true;
    }

    virtual public void NormalShot()
    {
        beam = false;
        blast = false;
    }

    // This resets an enemy to an empty state,
    // Caller: Clean up function of the enemy
    virtual public void ResetEnemy()
    {
        // Returns every combat flag, the hitpoints and the physics state to their spawn values, so
        // the pool can hand this object out again.
        deadFlag = false;
        hitFlag = false;
        beam = false;
        blast = false;
        motionFlag = false;
        attackFlag = false;
        hover_level = 0;
        hitpoints = original_hitpoints;
        gameObject.transform.position = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        animated_death = false;

        // Re-arms the trigger that DoCollisionLogic disabled, with its marker hidden.
        if (trigger)
        {
            trigger.GetComponent<Collider>().enabled = true;
            trigger_script.ActivateMarker(false);
        }

        gameObject.GetComponent<Rigidbody>().useGravity = true;
        gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = true;
        // Stop any animations also
        animationTarget.Stop();
        DeactivateWeaponTrail();
        shotcount = original_shotcount;
        // LoadEnemy only reuses inactive objects, so this deactivation is what makes the slot
        // available again.
        gameObject.SetActive(false);
        enemyPoolManager = EnemyPoolManager.GetInstance();
        // Lowers the pool's active count so that another enemy can spawn under enemy_limit.
        enemyPoolManager.RegisterEnemyReset();
    }

    // Caller: Pool Manager
    virtual public void SetupEnemy()
    {
        if (trigger_script)
            trigger_script.ActivateMarker(false);

        // A hover enemy spawned at y 2 ends at y 3 with gravity off.
        if (hover_level != 0)
        {
            gameObject.GetComponent<Rigidbody>().useGravity = false;
            float new_y = gameObject.transform.position.y + 1;
            Vector3 temp = gameObject.transform.position;
            temp.y = new_y;
            gameObject.transform.position = temp;
        }
        
    }

    virtual public void DoJump()
    {
        // Clears velocity first so the jump is always the same impulse, 1 forward and 4 up, and
        // gravity then brings it down.
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 1, ForceMode.Impulse);
        gameObject.GetComponent<Rigidbody>().AddForce(transform.up * 4, ForceMode.Impulse);
    }

    virtual public void Update()
    {
        if (push_back_flag)
        {
            // Put in ghetto air friction
            gameObject.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity*.65f;
            // Positive when the enemy is short of the target in z; a gap of 0.1 or less, or an
            // overshoot, falls to the snap branch.
            float distance = push_back_target.z - gameObject.transform.position.z;
            if (distance > 0.1f)
            {
                // The step shrinks with the remaining gap: with speed 10, distance 1 and 0.5
                // remaining at 60 fps, the step is 10*0.5/1/60, about 0.083.
                float new_z = gameObject.transform.position.z + push_back_speed * (distance/push_back_distance) * Time.deltaTime;
                Vector3 temp = gameObject.transform.position;
                temp.z = new_z;
                gameObject.transform.position = temp;
            }
            else
            {
                // Snaps exactly onto the target z and ends the push-back.
                float new_z = push_back_target.z;
                Vector3 temp = gameObject.transform.position;
                temp.z = new_z;
                gameObject.transform.position = temp;
                push_back_flag = false;
            }

        }
        // Stops physics from moving the body while a non-physics death clip plays.
        if (animated_death)
        {
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    virtual public void ActivateWeaponTrail()
    {
        if (weaponTrail)
            weaponTrail.SetActive(true);
    }

    virtual public void DeactivateWeaponTrail()
    {
        if (weaponTrail)
            weaponTrail.SetActive(false);
    }

    virtual public void ProcessHitAnims()
    {
        // A null hit list is tolerated here, though DoHitReact still expects one.
        if (hit_anims == null)
            return;
        int index = 0;
        for (index = 0; index < hit_anims.Length; ++index)
        {
            // Any hit clip that has run past its length sends the enemy back to idle.
            if (OnAnimationEnd(hit_anims[index].name))
            {
                animationTarget.Play(entry_anims[0].name);
            }
        }
    }

    virtual public void ProcessDeathAnims()
    {
        int index = 0;
        for (index = 0; index < dead_anims.Length; ++index)
        {
            // Only clips still playing are checked; a finished clip or a fall below y -18 marks
            // the enemy dead, but neither happens while a boss is active.
            if (animationTarget.IsPlaying(dead_anims[index].name))
            {
                if (OnAnimationEnd(dead_anims[index].name) && !bossEventScript.CheckBoss())
                {
                    deadFlag = true;
                }
                if (gameObject.transform.position.y < -18 && !bossEventScript.CheckBoss())
                {
                    deadFlag = true;
                }
            }
        }

    }

    virtual public void HandleLogic()
    {
        // Nothing runs until Init has found a player.
        if (playerObject == null)
            return;

        

        // Entry clips start only when nothing is playing: a nonzero entry waits for the player to
        // come within entry_activation_distance, and the idle entry starts at once.
        if (!animationTarget.isPlaying) {
            if (entry_index != 0)
            {
                if (gameObject.transform.position.z < playerObject.transform.position.z + entry_activation_distance)
                {
                    animationTarget.Play(entry_anims[entry_index].name);
                    ActivateWeaponTrail();
                }
            }
            else
            {
                animationTarget.Play(entry_anims[0].name);
                ActivateWeaponTrail();
            }
        }

        

        if (ranged)
        {
            // With the player at z 10 and a range of 5, an enemy whose z lies strictly between 11
            // and 15 stops chasing and attacks.
            if (gameObject.transform.position.z < playerObject.transform.position.z + enemy_ranged_attack_distance)
            {
                if (gameObject.transform.position.z > playerObject.transform.position.z + 1)
                {
                    motionFlag = false;
                    attackFlag = true;
                }
            }
            
            if (motionFlag)
            {
                // The direction is normalized before x and y are zeroed, so a sideways offset
                // slows the approach: an offset of (3,0,-4) gives a z velocity of -0.8 times
                // speed.
                Vector3 moveDirection = playerObject.transform.position - gameObject.transform.position;
                moveDirection.Normalize();
                moveDirection.x = 0;
                moveDirection.y = 0;

                gameObject.GetComponent<Rigidbody>().velocity = moveDirection * speed;
            }
            
        }

        // An enemy more than 7 units behind the player counts as missed and is marked dead.
        if (playerObject.transform.position.z - gameObject.transform.position.z > 7)
        {
            deadFlag = true;
            // Fuck, silently increase our missed counter.
            Analytics am = Analytics.GetInstance();
            if (am != null)
            {
                Analytics.EnemiesMissed++;
            }
        }

        // Once the player has passed the enemy, its target marker is hidden.
        if (playerObject.transform.position.z > gameObject.transform.position.z)
        {
            if (trigger_script)
                trigger_script.ActivateMarker(false);
        }

        // Reset runs last, after all the checks above have had the chance to set deadFlag.
        if (deadFlag) 
            ResetEnemy();
    }

    virtual public void HandleAnimations()
    {
  
        // A nonzero entry clip falls back to idle once it has played past its length.
        if (entry_index != 0 && animationTarget.IsPlaying(entry_anims[entry_index].name))
        {
            if (OnAnimationEnd(entry_anims[entry_index].name))
            {
                animationTarget.Play(entry_anims[0].name);
            }
        }

        if (block_anim && animationTarget.IsPlaying(block_anim.name) && OnAnimationEnd(block_anim.name))
        {
            animationTarget.Play(entry_anims[0].name);
        }
        
        // A finished exit clip marks the enemy dead, except while a boss is active.
        if (animationTarget.IsPlaying(exit_anim.name) && OnAnimationEnd(exit_anim.name) && !bossEventScript.CheckBoss())
        {
            deadFlag = true;
        }
        ProcessDeathAnims();
        ProcessHitAnims();
    }

    virtual public bool OnAnimationEnd(object animTarget)
    {
        Boolean flag = false;
        // The name is cast from object; the result is true only once the state's time strictly
        // exceeds the clip length.
        float clipTime = animationTarget[((string) animTarget)].length;
        float timer = animationTarget[((string) animTarget)].time;
        if (timer > clipTime)
            flag = true;

        return flag;

    }

    virtual public void DoAttack()
    {
        // A 100 percent chance means the voice line always plays when enemy_vo is set.
        Do_VO(100.0f);
        // The projectile is fetched from the recycler 0.4 above the enemy and 0.5 toward -z.
        ObjectRecycler.Fetch(Projectile, new Vector3(transform.position.x, transform.position.y + .4f, transform.position.z - .5f), Quaternion.identity);
    }

    virtual public void DoEffect()
    {
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z + 0.5f);

        // Plays effect 0 from the player's effect script, raised 0.8 and pushed 0.5 along +z.
        playerScript.effectScript.DoEffect(0, pos);
    }

    


    virtual public int ApplyModifier(int mod)
    {
        // Clamped at zero: 3 hitpoints minus 5 returns 0.
        hitpoints -= mod;
        if (hitpoints < 0)
            hitpoints = 0;

        return hitpoints;
    }

    virtual public bool CheckHitPoints()
    {
        // A surviving hit uses up one point and plays an effect and a sound; true means no points
        // were left and this hit kills.
        if (hitpoints != 0)
        {
            hitpoints--;
            DoEffect();
            TSGame.GetInstance().PlaySound(this.gameObject, playerScript.hit_sounds[UnityEngine.Random.Range(0, playerScript.hit_sounds.Length)]);
            return false;
        }
        return true;
    }

    virtual public void DoCollisionLogic(GameObject other)
    {
        // The trigger is switched off before any reaction; DoHitReact switches it back on if the
        // enemy survives.
        if (trigger)
        {
            trigger_script.ActivateMarker(false);
            trigger.GetComponent<Collider>().enabled = false;
        }
        
        if (PlayerDataFunctions.attackFlag)
        {
            // CheckHitPoints is evaluated before one_hit_kill, so a one-hit kill still uses up a
            // point and plays the hit effect.
            if (CheckHitPoints() || playerEngine.one_hit_kill)
                DoKillReact();
            else
                DoHitReact();
        }
        else if (PlayerDataFunctions.airAttackFlag)
        {
            // Air attacks that don't kill make the enemy block instead of flinch.
            if (CheckHitPoints() || playerEngine.one_hit_kill)
                DoKillReact();
            else
                DoBlockReact();
        }
        else
        {
            // Neither attack flag is set, so the enemy hits the player and stops colliding with
            // it.
            animationTarget.Play(attack_anim.name);
            // TURN OFF COLLISION
            gameObject.GetComponent<Rigidbody>().useGravity = false;
            gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
            TSGame.GetInstance().PlaySound(this.gameObject, hitPlayer[UnityEngine.Random.Range(0, hitPlayer.Length)]);
            // Voice line chance of 50 percent.
            Do_VO(50f);
        }

    }

    // This just kills the damn enemy

    virtual public void Cleanup()
    {
        deadFlag = true;
    }

    virtual public void DoKillReact()
    {
        // This doesn't take randomness off of the current contextual settings.

        DoKillReact(playerScript.hit_sounds);
    }

    virtual public void DoKillReact(AudioClip[] hit_sounds)
    {
        int anim_id = 0;
        // With physics hits off, the body is frozen and a random death clip from index 1 is used;
        // otherwise clip 0 plays and physics keeps moving it.
        if (!playerEngine.use_enemy_physics_hit)
        {
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            animated_death = true;
            if (dead_anims.Length > 1)
                anim_id = UnityEngine.Random.Range(1, dead_anims.Length);
        }
        animationTarget.Play(dead_anims[anim_id].name);

        hitFlag = true;

        scoreScript.AdjustKillStreak(1);


        // Types not listed here add only to the kill streak.
        if (enemyType == EnemyType.KraangSoldier)
            scoreScript.IncrementKraangKills();
        else if (enemyType == EnemyType.FootSoldier)
            scoreScript.IncrementFootSoldierKills();
        else if (enemyType == EnemyType.MutantEnemy)
            scoreScript.IncrementMutantEnemyKills();
        else if (enemyType == EnemyType.KraangEscapePod)
            scoreScript.IncrementKraangEscapePodKills();

        // Analytics
        Analytics am = Analytics.GetInstance();
        if (am != null)
        {
            Analytics.NewEnemyBlasted(name);
        }

        TSGame.GetInstance().PlaySound(this.gameObject, hit_sounds[UnityEngine.Random.Range(0, hit_sounds.Length)]);
        TSGame.GetInstance().PlaySound(this.gameObject, deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
        DoEffect();

		if (ourData != null)
			AchievementManager.Instance().Notify(AchievementTypes.Defeat, enemySheetId);
		
		if (ourData != null)
			ChallengeManager.Instance().Notify(enemySheetId);

        // The loot group depends on the current difficulty level; a null group is passed when
        // there is no sheet data.
        if (ourData != null)
            AccountManager.Instance().GiveLootGroupBasedAward(ourData.lootgroupIDForLevel(GameSceneRoot.instance.gameDifficultyLevel));
        else
            AccountManager.Instance().GiveLootGroupBasedAward(null);

        // While a boss is active, the dead enemy is thrown at it instead of being removed by the
        // death checks.
        if (bossEventScript.CheckBoss())
        {
            DoBossAttack();
        }

    }

    virtual public void DoHitReact()
    {
        
        // The enemy survived, so the trigger and its marker come back for the next hit.
        if (trigger)
        {
            trigger_script.ActivateMarker(true);
            trigger.GetComponent<Collider>().enabled = true;
        }
        
        animationTarget.Play(hit_anims[UnityEngine.Random.Range(0, hit_anims.Length)].name);
        push_back_flag = true;
        // This work because we have normal scaling, so 1 unit = 1 meter.
        push_back_target = gameObject.transform.position = gameObject.transform.position + new Vector3(0,0, push_back_distance);
        
    }

    virtual public void DoBlockReact()
    {
        animationTarget.Play(block_anim.name);
        // TURN OFF COLLISION
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        // Turns off gravity and the collider so that the blocking enemy passes through.
        gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// For each axis whose argument equals 1 under Boo runtime equality, copies the puppet's
    /// coordinate onto the rigidbody's transform and then copies the result back onto the puppet.
    /// </summary>
    virtual public void ForceTranslateRootToBip(object x, object y, object z)
    {
        if (RuntimeServices.EqualityOperator(x, 1))
        {
            float new_x = puppetObject.transform.position.x;
            // Force update the position
            Vector3 temp = GetComponent<Rigidbody>().transform.position;
            temp.x = new_x;
            GetComponent<Rigidbody>().transform.position = temp;
            // True up the values
            new_x = GetComponent<Rigidbody>().transform.position.x;
            temp = puppetObject.transform.position;
            temp.x = new_x;
            puppetObject.transform.position = temp;
        }
        if (RuntimeServices.EqualityOperator(y, 1))
        {

            float new_y = puppetObject.transform.position.y;
            // Force update the position
            Vector3 temp = GetComponent<Rigidbody>().transform.position;
            temp.y = new_y;
            GetComponent<Rigidbody>().transform.position = temp;
            // True up the values
            new_y = GetComponent<Rigidbody>().transform.position.y;
            temp = puppetObject.transform.position;
            temp.y = new_y;
            puppetObject.transform.position = temp;

        }
        if (RuntimeServices.EqualityOperator(z, 1))
        {
            float new_z = puppetObject.transform.position.z;
            // Force update the position
            Vector3 temp = GetComponent<Rigidbody>().transform.position;
            temp.z = new_z;
            GetComponent<Rigidbody>().transform.position = temp;
            // True up the values
            new_z = GetComponent<Rigidbody>().transform.position.z;
            temp = puppetObject.transform.position;
            temp.z = new_z;
            puppetObject.transform.position = temp;
        }
    }

    virtual public void DoSmokeEffect()
    {
        playerScript.effectScript.DoEffect(1, this.transform.position);
    }


    virtual public Vector3 BallisticVel(Vector3 target)
    {
        // Aims at a fixed elevation, with vertical component 0.6 times the horizontal distance,
        // and sets the speed to sqrt((distance + height difference) * g); a target 10 ahead at the
        // same height with g 9.81 gives about 9.9 along (0,6,10) normalized.
        Vector3 dir = target - gameObject.transform.position;  // get target direction
        float h = dir.y;  // get height difference
        dir.y = 0;  // retain only the horizontal direction
        float dist = dir.magnitude;  // get horizontal distance
        dir.y = dist * .6f;  // set dir to the elevation angle.
        dist += h;  // correct for different heights
        float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude);
        return vel * dir.normalized;  // Return the resulting velocity
    }

    virtual public void DoBossAttack()
    {
        // The collider is off during launch and is re-enabled 0.1 s later through Invoke by method
        // name, so renaming EnableCollision stops that.
        gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
        gameObject.GetComponent<Rigidbody>().mass = 1f;
        
        Vector3 target = bossEventScript.active_boss.transform.position;
        // Aims 5 units past the boss in z at a fixed height of 8.
        target.z = target.z + 5;
        target.y = 8;
        gameObject.GetComponent<Rigidbody>().velocity = BallisticVel(target);

        Invoke("EnableCollision", 0.1f);
    }

    virtual public void EnableCollision()
    {
        gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = true;
    }

    virtual public void PlayIdle()
    {
        animationTarget.Play(entry_anims[0].name);
    }

    virtual public void Do_VO(float chance)
    {

        // chance is a percentage: 50 passes roughly half the time, and 100 or more always passes.
        if (chance >= UnityEngine.Random.Range(0.0f, 100.0f))
        {

            if (enemy_vo != null)
                TSGame.PlayRandomVOSound(Camera.main.gameObject, enemy_vo);
        }
    }
}

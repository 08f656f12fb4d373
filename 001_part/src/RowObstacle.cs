/*
 * Fills one row of the track with pooled objects described by a Row. Setup first releases what the
 * mount points hold. Then, for each lane, it fetches a ground obstacle, an optional enemy on that
 * obstacle's enemyMount and an optional air item, each looked up by key in LevelGenerator's
 * preloaded prefab dictionary. Lanes are numbered i + shift for Obstacle and
 * DrivingEnemyController. Cleanup hands mounted objects back to ObjectRecycler and reports whether
 * any of them asks for the next row to be cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RowObstacle : MonoBehaviour
{
	/// <summary>
	/// Indexed by lane, so any lane that places a ground or air object needs a mount at the same
	/// index.
	/// </summary>
	public List<Transform> mountPoints;

	public List<ItemSpawnManager> orbSpawners;

	/// <summary>
	/// Length of one row along the track; Setup multiplies a lane's startPoint minus endPoint by it
	/// to get the distance passed to MovingObstacle.
	/// </summary>
	public float rowDistance = 9.317767f;

	public int rowID;

	/// <summary>
	/// Cleanup(false) runs first, so ramps from this row's previous use stay on their mounts while
	/// everything else is released before new objects are fetched.
	/// </summary>
	public virtual void Setup(Row row, int shift, int rowID)
	{
		Cleanup(false);
		DrivingEnemyController drivingEnemyController = null;
		GameObject enemyObject = null;
		GameObject laneObject = null;
		Obstacle obstacle = null;
		transform.localRotation = Quaternion.identity;
		this.rowID = rowID;
		for (int i = 0; i < row.lanes.Length; i++)
		{
			laneObject = null;
			// A lane is skipped when it is null. With no fill type, or the fill type "NOTHING", it
			// places no ground object but still gets its air item.
			if (RuntimeServices.EqualityOperator((object)row.lanes[i], (object)null))
			{
				continue;
			}
			bool hasGround = row.lanes[i].fillType != null && row.lanes[i].fillType != "NOTHING";
			GameObject prefab = null;
			// An unknown fill type logs an error and leaves laneObject null, which also skips the
			// movement and enemy steps for this lane but not its air item.
			if (hasGround && !LevelGenerator.instance.preloadedObstacleDict.ContainsKey(row.lanes[i].fillType))
			{
				Debug.LogError((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition("Trying to laod in object: MapObjects/", row.lanes[i].fillType), " but it doesn't exist!"));
			}
			else if (hasGround)
			{
				prefab = LevelGenerator.instance.preloadedObstacleDict[row.lanes[i].fillType];
				laneObject = ObjectRecycler.Fetch(prefab, mountPoints[i].position, Quaternion.identity);
			}
			if (null != laneObject)
			{
				// Parenting first and then zeroing local position and rotation puts the object
				// exactly on its mount whatever position it was fetched at.
				laneObject.transform.parent = mountPoints[i];
				laneObject.transform.localPosition = Vector3.zero;
				laneObject.transform.localRotation = Quaternion.identity;
				// obstacle is only reassigned here, so it can still hold an earlier lane's
				// component; the enemy step below also requires laneObject, which keeps that old
				// value from being used.
				obstacle = (Obstacle)laneObject.GetComponent(typeof(Obstacle));
				if (obstacle != null)
				{
					obstacle.SetLane(i + shift);
				}
				drivingEnemyController = (DrivingEnemyController)laneObject.GetComponent(typeof(DrivingEnemyController));
				if (drivingEnemyController != null)
				{
					drivingEnemyController.SetLane(i + shift);
				}
			}
			// A value of -1 in either point means the object does not move. With startPoint 3,
			// endPoint 1 and the default rowDistance, the distance is (3 - 1) * 9.317767 ≈ 18.64.
			// An endPoint above startPoint is logged yet still set up, with a negative distance.
			if (row.lanes[i].endPoint != -1 && row.lanes[i].startPoint != -1 && null != laneObject)
			{
				if (row.lanes[i].endPoint > row.lanes[i].startPoint)
				{
					Debug.LogError((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("MOVING CAR ERROR: ", row.lanes[i].startPoint), " to "), row.lanes[i].endPoint));
				}
				MovingObstacle movingObstacle = laneObject.AddComponent<MovingObstacle>();
				movingObstacle.Setup((float)(row.lanes[i].startPoint - row.lanes[i].endPoint) * rowDistance);
			}
			if (row.lanes[i].enemyType != null && null != laneObject && null != obstacle && null != obstacle.enemyMount && row.lanes[i].enemyType != "NOTHING")
			{
				GameObject enemyPrefab = null;
				if (!LevelGenerator.instance.preloadedObstacleDict.ContainsKey(row.lanes[i].enemyType))
				{
					Debug.LogError((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition("Trying to laod in object: MapObjects/", row.lanes[i].enemyType), " but it doesn't exist!"));
				}
				else
				{
					Debug.Log((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition("Loaded object: MapObjects/", row.lanes[i].enemyType), " setting up the enemy"));
					enemyPrefab = LevelGenerator.instance.preloadedObstacleDict[row.lanes[i].enemyType];
					// The enemy is parented under the obstacle's enemyMount, which is where
					// Cleanup looks to release it along with the obstacle.
					enemyObject = ObjectRecycler.Fetch(enemyPrefab, obstacle.enemyMount.position, Quaternion.identity);
					enemyObject.transform.parent = obstacle.enemyMount;
					enemyObject.transform.localPosition = Vector3.zero;
					enemyObject.transform.localRotation = Quaternion.identity;
					drivingEnemyController = (DrivingEnemyController)enemyObject.GetComponent(typeof(DrivingEnemyController));
					Debug.Log((object)RuntimeServices.op_Addition("enemy = ", drivingEnemyController));
					if (drivingEnemyController != null)
					{
						drivingEnemyController.SetLane(i + shift);
					}
				}
			}
			if (row.lanes[i].airFillType == null || !(row.lanes[i].airFillType != "NOTHING"))
			{
				continue;
			}
			Debug.Log((object)"ADDING AIR FILL");
			object airPrefab = null;
			if (!LevelGenerator.instance.preloadedObstacleDict.ContainsKey(row.lanes[i].airFillType))
			{
				Debug.LogError((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition("Trying to load air object: ", row.lanes[i].airFillType), " but it doesn't exist!"));
				continue;
			}
			airPrefab = LevelGenerator.instance.preloadedObstacleDict[row.lanes[i].airFillType];
			// The same offset is used for the fetch position and, after parenting, as the local
			// position, so the item sits AIR_PATTERN_HEIGHT above its mount in the mount's space.
			Vector3 airOffset = GameDataManager.Instance().floatConstants["AIR_PATTERN_HEIGHT"] * Vector3.up;
			object airPrefabObject = airPrefab;
			if (!(airPrefab is GameObject))
			{
				airPrefabObject = RuntimeServices.Coerce(airPrefabObject, typeof(GameObject));
			}
			GameObject airObject = ObjectRecycler.Fetch((GameObject)airPrefabObject, mountPoints[i].position + airOffset, Quaternion.identity);
			airObject.transform.parent = mountPoints[i];
			airObject.transform.localPosition = airOffset;
			airObject.transform.localRotation = Quaternion.identity;
		}
	}

	public virtual IEnumerator handleSetup(Row row, int shift, int rowID)
	{
				return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Stops this component's coroutines, then releases each child of every mount point to
	/// ObjectRecycler; returns true if any released Obstacle has shouldClearNext set.
	/// </summary>
	public virtual bool Cleanup(bool clearRamps)
	{
		bool result = false;
		StopAllCoroutines();
				IEnumerator mountEnumerator = UnityRuntimeServices.GetEnumerator(mountPoints);
		while (mountEnumerator.MoveNext())
		{
			object mountObject = mountEnumerator.Current;
			if (!(mountObject is Transform))
			{
				mountObject = RuntimeServices.Coerce(mountObject, typeof(Transform));
			}
			Transform mountPoint = (Transform)mountObject;
			IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(mountPoint);
			UnityRuntimeServices.Update(mountEnumerator, mountPoint);
			while (childEnumerator.MoveNext())
			{
				object childObject = childEnumerator.Current;
				if (!(childObject is Transform))
				{
					childObject = RuntimeServices.Coerce(childObject, typeof(Transform));
				}
				Transform child = (Transform)childObject;
				// With clearRamps false, children with a Ramp or ShootableRamp stay parented and
				// are neither checked nor released.
				if (!clearRamps && (((Ramp)child.GetComponent(typeof(Ramp)) != null) || ((ShootableRamp)child.GetComponent(typeof(ShootableRamp)) != null)))
				{
					continue;
				}
				Obstacle obstacle = (Obstacle)child.GetComponent(typeof(Obstacle));
				UnityRuntimeServices.Update(childEnumerator, child);
				if (null != obstacle)
				{
					result |= obstacle.shouldClearNext;
					if (obstacle.enemyMount != null)
					{
						// Enemies under the obstacle's enemyMount are released before the obstacle
						// itself.
						IEnumerator enemyEnumerator = UnityRuntimeServices.GetEnumerator(obstacle.enemyMount);
						while (enemyEnumerator.MoveNext())
						{
							object enemyObject = enemyEnumerator.Current;
							if (!(enemyObject is Transform))
							{
								enemyObject = RuntimeServices.Coerce(enemyObject, typeof(Transform));
							}
							Transform enemy = (Transform)enemyObject;
							ObjectRecycler.Release(enemy.gameObject);
							UnityRuntimeServices.Update(enemyEnumerator, enemy);
						}
					}
				}
				ObjectRecycler.Release(child.gameObject);
				UnityRuntimeServices.Update(childEnumerator, child);
			}
		}
		return result;
	}

	public virtual void Main()
	{
	}

	public RowObstacle()
	{
	}
}

/*
 * On Start, each listed enemy has its Start called with a one-in-two chance; an entry that is not
 * a DrivingEnemyController makes the cast throw.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ParkedCars : MonoBehaviour
{
    public MonoBehaviour[] enemies;

    public ParkedCars()
    {
    }

    public void Start()
    {
        DrivingEnemyController enemy;
        foreach (object o in enemies)
        {
            enemy = (DrivingEnemyController)o;
            if (UnityEngine.Random.value > 0.5)
            {
                enemy.Start();
            }
        }
    }
}

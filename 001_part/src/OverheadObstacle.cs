/*
 * Hides every object in obstacles during Awake, so they start inactive before any Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OverheadObstacle : MonoBehaviour
{
        public List<GameObject> obstacles;

        void Awake()
        {
                GameObject obs;
                foreach (GameObject obs_loopVar in obstacles) {
                    obs = obs_loopVar;
					obs.SetActive (false);
                }
        }
}

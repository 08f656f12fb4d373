/*
 * Unity component exposing OnClick and Main handlers, both with empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class GameCenterAchievementsLink : MonoBehaviour {
    public virtual void OnClick() {
    }

    public virtual void Main() {
    }
}

/*
 * Triggers a game data load at Start if none is loaded yet.
 */
using UnityEngine;

[System.Serializable]
public class GameDataStarter : MonoBehaviour
{
	public virtual void Start()
	{
		if(GameDataManager.Instance().IsLoaded() == false)
		{
		    GameDataManager.Instance().Load(
				() => {
				}
		    );
		}
	}
}

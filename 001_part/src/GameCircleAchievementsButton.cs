using UnityEngine;

[System.Serializable]
public class GameCircleAchievementsButton : MonoBehaviour 
{	
    public virtual void OpenGameCircle() 
    {
#if UNITY_ANDROID
        AGSClient.ShowGameCircleOverlay();
#endif
    }
	
    public virtual void Main() {
    }
}

/*
 * Shows the time elapsed since Awake or the last Reset as mm:ss on a UI label, recomputing it from
 * Time.time every frame.
 */
using UnityEngine;

[System.Serializable]
public class TimerScript : MonoBehaviour {

    public float startTime;
    public string TimeText;
    public float PresentTime;
    public int minutes;
    public int seconds;
    public UILabel Label;

    public virtual void Awake()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        PresentTime = Time.time - startTime;
        minutes = (int)(PresentTime / 60);
        // Whole minutes and leftover seconds are truncated, so 125.7 seconds shows as 02:05.
        seconds = (int)(PresentTime % 60);
        TimeText = string.Format("{0:00}:{1:00}", minutes, seconds);
        Label.text = TimeText;
    }

    public virtual void Reset()
    {
        startTime = Time.time;
        minutes = 0;
        seconds = 0;
    }

}

/*
 * Turns the saved "TimeSlices" count into flying slices one at a time, taking one from the saved
 * count per spawn while HalfCircle holds fewer than 100. A sound plays while exactly one remains
 * saved.
 */
using UnityEngine;

[System.Serializable]
public class PostgameTimeSliceSpawnerScript : MonoBehaviour
{
    public TabulationScript HalfCircle;

    public GameObject TimeSlice;
    public GameObject ActiveSlice;
    void Update()
    {
        // ActiveSlice reads as null once the spawned slice destroys itself, which lets the next
        // one spawn.
        if (HalfCircle.TimeSlices < 100 && SaveDataManager.Instance.GetSavedInt("TimeSlices") > 0 && ActiveSlice == null)
        {
            SaveDataManager.Instance.SetSavedInt("TimeSlices", SaveDataManager.Instance.GetSavedInt("TimeSlices") - 1);
            GameObject obj = ObjectRecycler.Instantiate(TimeSlice, transform.position, Quaternion.identity) as GameObject;
            ActiveSlice = obj;
            ActiveSlice.transform.parent = transform.parent;
        }

        if (SaveDataManager.Instance.GetSavedInt("TimeSlices") == 1 && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }
    
    }

	void OnClick () {
	    SaveDataManager.Instance.SetSavedInt("TimeSlices", 60);
	}
}

using UnityEngine;

[System.Serializable]
public class JunctionFailure : MonoBehaviour
{
    public LevelBranch branchParent;
    // Use this for initialization
    public virtual void Start()
    {
    
    }
    
    // Update is called once per frame
    public virtual void Update()
    {
    
    }
    
    public virtual void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Dude, you just hit a theater, go home, youre drunk");
    }
}

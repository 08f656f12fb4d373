using UnityEngine;

/// <summary>
/// Holds intro targets for each character, intro timings and outro targets for a wire transition.
/// </summary>
public class WireTransitionPiece : MonoBehaviour
{
    [SerializeField]
    GameObject repeatingWireSection;
    [SerializeField]
    public Transform[] leoIntroTargets;
    [SerializeField]
    public Transform[] donIntroTargets;
    [SerializeField]
    public Transform[] raphIntroTargets;
    [SerializeField]
    public Transform[] mikeIntroTargets;
    [SerializeField]
    public Transform[] aprilIntroTargets;
    [SerializeField]
    public Transform[] dogIntroTargets;
    [SerializeField]
    public Transform[] caseyIntroTargets;
    [SerializeField]
    public float[] introTargetTimes;
    [SerializeField]
    public Transform[] outroTargets;
    [SerializeField]
    public Transform[] outtroTimes;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void unhookRepeatingWireSegment()
    {
        // Unparenting means the repeating section is no longer moved or destroyed along with this
        // piece. DontDestroyOnLoad only applies to root objects, so it comes after.
        repeatingWireSection.transform.parent = null;
        DontDestroyOnLoad(repeatingWireSection);
    }


    /// <summary>
    /// Names must match exactly in lowercase. Any other name, including null, returns null, so
    /// callers must handle a null array.
    /// </summary>
    public virtual Transform[] getIntroTargetsByCharacterName(string name)
    {
        switch (name)
        {
            case "leo":
                return leoIntroTargets;
            case "don":
                return donIntroTargets;
            case "raph":
                return raphIntroTargets;
            case "mike":
                return mikeIntroTargets;
            case "april":
                return aprilIntroTargets;
            case "dog":
                return dogIntroTargets;
            case "casey":
                return caseyIntroTargets;
            default:
                return null;
        }
    }
}

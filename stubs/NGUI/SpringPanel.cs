// Stand-in for NGUI's SpringPanel, which springs a panel's local position toward a target (outside code, not rebuilt).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    float threshold;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        if (!sp.enabled)
        {
            sp.threshold = 0f;
            sp.enabled = true;
        }
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        if (threshold == 0f) threshold = (target - before).magnitude * 0.005f;
        // NGUI's spring: lerp by 0.001*strength once per elapsed millisecond (at most a second).
        int ms = Mathf.RoundToInt(Mathf.Min(Time.deltaTime, 1f) * 1000f);
        float keep = Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        Vector3 after = target + (before - target) * keep;
        bool done = (after - target).magnitude <= threshold;
        if (done) after = target;
        NGUIMath.MovePanel(gameObject, after - before);
        if (done) enabled = false;
    }
}

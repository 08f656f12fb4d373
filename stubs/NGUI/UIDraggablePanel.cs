// Stand-in for NGUI's UIDraggablePanel, a panel scrolled by dragging (outside code, not rebuilt).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 currentMomentum = Vector3.zero;
    Vector3 startPosition;
    bool started;

    void Awake() { startPosition = transform.localPosition; started = true; }

    // Scrolls back to where the panel began: the panel moves and its clip area moves the other
    // way, so the content stays put on screen, as NGUI moves panels.
    public void ResetPosition()
    {
        if (!started) Awake();
        currentMomentum = Vector3.zero;
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        NGUIMath.MovePanel(gameObject, startPosition - transform.localPosition);
    }
}

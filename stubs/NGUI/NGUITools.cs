// Stand-in for NGUI's NGUITools and NGUIMath helpers (outside code, not rebuilt).
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // The first active camera whose culling mask draws the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
        {
            if (cam.enabled && cam.gameObject.activeInHierarchy && (cam.cullingMask & layerMask) != 0) return cam;
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public static class NGUIMath
{
    // Bounds of every widget under t, in t's local space. A widget is a unit square centred on its
    // transform (NGUI's default centre pivot), scaled by the transforms between it and t.
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            for (int corner = 0; corner < 4; corner++)
            {
                Vector3 p = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, 0f);
                for (Transform c = w.transform; c != null && c != t; c = c.parent)
                    p = Vector3.Scale(p, c.localScale) + c.localPosition;
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
        Bounds b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }

    // Moves a panel by offset and its clip area the other way, as NGUI scrolls panels.
    internal static void MovePanel(GameObject go, Vector3 offset)
    {
        go.transform.localPosition = go.transform.localPosition + offset;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipRange = cr;
        }
    }
}

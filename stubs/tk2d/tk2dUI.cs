// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): the tk2dUI components.
using UnityEngine;

/// <summary>A pressable UI item; a run presses it through RaiseDown/RaiseRelease/RaiseClick.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public event System.Action OnClick, OnDown, OnRelease;

    public void RaiseClick() { if (OnClick != null) OnClick(); }

    public void RaiseDown() { if (OnDown != null) OnDown(); }

    public void RaiseRelease() { if (OnRelease != null) OnRelease(); }
}

/// <summary>A laid-out block; its bounds are the min and max corners (local units).</summary>
public class tk2dUILayout : MonoBehaviour
{
    public Vector3 min = new Vector3(0f, 0f, 0f);
    public Vector3 max = new Vector3(100f, 100f, 0f);

    public Vector3 GetMinBounds() { return min; }

    public Vector3 GetMaxBounds() { return max; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    [SerializeField] private float contentLength;

    /// <summary>Length of the scrolled content along the scroll axis.</summary>
    public float ContentLength { get { return contentLength; } set { contentLength = value; } }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] private float percent;

    /// <summary>Progress from 0 to 1; other values are clamped.</summary>
    public float Value
    {
        get { return percent; }
        set { percent = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

/// <summary>Makes an item draggable; only switched on and off (enabled) by the scripts.</summary>
public class tk2dUIDragItem : MonoBehaviour
{
}

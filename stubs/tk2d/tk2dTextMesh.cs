// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): tk2dTextMesh.
using System;
using UnityEngine;

/// <summary>A text mesh; every character takes the same width.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = new Color(1f, 1f, 1f, 1f);
    [SerializeField] private Vector3 _scale = new Vector3(1f, 1f, 1f);
    /// <summary>Width of one character and height of one line, in local units at scale 1.</summary>
    public float characterWidth = 20f;
    public float lineHeight = 32f;

    public string text { get { return _text; } set { _text = value; } }

    public Color color { get { return _color; } set { _color = value; } }

    public Vector3 scale { get { return _scale; } set { _scale = value; } }

    /// <summary>
    /// Bounds the text would take: the longest line's characters times characterWidth wide, the
    /// lines times lineHeight high, times the scale; left-top aligned at the origin.
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        var lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (var line in lines) longest = Math.Max(longest, line.Length);
        float width = longest * characterWidth * _scale.x;
        float height = lines.Length * lineHeight * _scale.y;
        return new Bounds(new Vector3(width / 2f, -height / 2f, 0f), new Vector3(width, height, 0f));
    }
}

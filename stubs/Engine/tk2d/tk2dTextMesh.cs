// Stand-in for 2D Toolkit's text mesh: holds its text, colour, scale, anchor, font and settings; Commit
// gives its MeshFilter a mesh holding only the text's estimated bounds.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public TextAnchor anchor;
    public tk2dFontData font;
    public bool inlineStyling;
    public int maxChars;

    /// <summary>
    /// Applies the set values to the mesh: a new mesh with the estimated bounds of the text.
    /// </summary>
    public void Commit()
    {
        Mesh mesh = new Mesh();
        mesh.bounds = GetEstimatedMeshBoundsForString(text);
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// Estimated size of the string: every character counts as wide and as high as the font's widest
    /// character, times the scale. Without a font the size is zero.
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        float charSize = font != null ? font.largestWidth : 0f;
        int lines = 1;
        int longest = 0;
        int current = 0;
        foreach (char c in str ?? "")
        {
            if (c == '\n')
            {
                lines++;
                current = 0;
            }
            else
            {
                current++;
                if (current > longest)
                {
                    longest = current;
                }
            }
        }
        return new Bounds(Vector3.zero, new Vector3(longest * charSize * scale.x, lines * charSize * scale.y, 0f));
    }
}

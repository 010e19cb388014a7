// Stand-in for 2D Toolkit's font data: holds the width of the font's widest character.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
    public float largestWidth;
}

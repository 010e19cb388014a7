// Stand-in for 2D Toolkit's sprite definition: one sprite of a collection, its name, source texture id and
// size.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name = "";
    public string sourceTextureGUID = "";

    internal Vector3 boundsCenter = Vector3.zero;
    internal Vector3 boundsSize = Vector3.zero;
}

// Stand-in for FingerGestures' drag-orbit camera script: setCameraPosition puts the object at the given
// transform's position and rotation.
using UnityEngine;

public class TBDragOrbit : MonoBehaviour
{
    public void setCameraPosition(Transform zoomPos)
    {
        transform.position = zoomPos.position;
        transform.rotation = zoomPos.rotation;
    }
}

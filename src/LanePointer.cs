/*
 * Stretches a lane arrow from a center point to a target x and scrolls its texture over time.
 */
using UnityEngine;

public class LanePointer : MonoBehaviour {
    public Material laneMaterial;
    public Transform mesh;
    public Transform target;

    public void setPointer(Vector3 center, float targetX) {
        float totalLength = 12;
        // This is a signed length ratio: a target 320 units to the right gives 0.5, which scales
        // the mesh to 0.5 and tiles the texture 6 times.
        float ratio = -(center.x - targetX) / 640;
        float textureScale = (Mathf.Abs(ratio) * totalLength);
        mesh.localScale = new Vector3(ratio, 1, 1);
        laneMaterial.mainTextureScale = new Vector2(textureScale, 1);
        transform.position = center;
        float xOffset = Mathf.Repeat(Time.time, 1);
        laneMaterial.mainTextureOffset = new Vector2(xOffset, 1);
        target.localPosition = new Vector3(targetX - center.x, 0, 0);
    }
}

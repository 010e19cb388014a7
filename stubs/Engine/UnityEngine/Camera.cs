// Stand-in for the engine: Camera. Renders nothing; holds its settings and maps between screen and world with a
// plain orthographic mapping: the camera's viewport rect on the screen spans 2 * orthographicSize world units in
// height, centred on the camera's position and turned by its rotation; a screen point's z is the distance in
// front of the camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_OrthographicSize = 5f;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                Object[] cameras = FindObjectsOfType(typeof(Camera));
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera cam = (Camera)cameras[i];
                    if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        // The viewport rect, as fractions of the screen.
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        float UnitsPerPixel
        {
            get { return pixelRect.height > 0f ? 2f * m_OrthographicSize / pixelRect.height : 0f; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 center = pixelRect.center;
            float k = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - center.x) * k, (position.y - center.y) * k, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 center = pixelRect.center;
            float k = UnitsPerPixel;
            if (k == 0f)
            {
                return new Vector3(center.x, center.y, local.z);
            }
            return new Vector3(center.x + local.x / k, center.y + local.y / k, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}

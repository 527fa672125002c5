// Stand-in for Unity's rendering: cameras, renderers, sprites, meshes and materials keep their
// state and draw nothing. The screen is a fixed 1920x1080.
using System.Linq;

namespace UnityEngine
{
    public partial class Sprite : Object { }
    public partial class Font : Object { }
    public partial class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        /// <summary>
        /// Empty here; Unity rebuilds the normals from the vertices and triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
    }

    public partial class Renderer : Component
    {
        public int sortingOrder;
        public Material material = new Material();
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class MeshRenderer : Renderer { }

    public partial class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        static Camera mainCamera;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (mainCamera == null || !mainCamera.gameObject.live || !mainCamera.CompareTag("MainCamera"))
                    mainCamera = (Camera)Engine.LiveObjects(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera"));
                return mainCamera;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * pixelsPerUnit, Screen.height / 2f + (p.y - c.y) * pixelsPerUnit, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            // Unlike Unity, this ignores the camera's rotation and returns p.z as the world z,
            // where Unity reads p.z as a distance in front of the camera.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
        }
    }
}

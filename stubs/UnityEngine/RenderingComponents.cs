// Stand-in for Unity's rendering components: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter,
// UnityEngine.Rendering.ShadowCastingMode, Light, Camera, RenderSettings and CanvasRenderer (uGUI's alpha).
// They keep their settings and draw nothing; Camera maps screen points to the world with a perspective projection.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

        // As in Unity, the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find("Standard"));
                    instanced = true;
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m != null ? m : (m = new Mesh()); } set { m = value; } }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientSkyColor { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // position: pixels from the lower left corner of the screen, z: distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360) * position.z;
            float w = h * Screen.width / Screen.height;
            var local = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
            return transform.position + transform.TransformDirection(local);
        }
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public float GetAlpha() { return alpha; }
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

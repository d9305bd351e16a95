// Stand-in for the Unity engine: the other components the scripts use (animation, canvas, rendering, sound,
// camera, physics). They hold their state; nothing is drawn, played or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The states played, in order (the last is the current one).</summary>
        public readonly List<string> Played = new List<string>();
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Played.Add(stateName); }
        public void StopPlayback() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class CanvasRenderer : Component
    {
        private Color mColor = Color.white;
        public void SetColor(Color color) { mColor = color; }
    }

    public class Renderer : Component
    {
        private Material mMaterial;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Reading material gives a blank white Material made on first read, unrelated to
        /// sharedMaterials; in Unity it gives the renderer's own copy of its first shared material.
        /// </summary>
        public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
        public Material[] sharedMaterials { get; set; } = new Material[0];
    }
    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;
        public void Play() { }
        public void Stop() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip c) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider { }

    public class Camera : Behaviour
    {
        private static Camera sMain;
        /// <summary>The scene's camera; a blank one, as the unwritten scene would have held.</summary>
        public static Camera main
        {
            get
            {
                if (Object.IsNull(sMain)) sMain = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                return sMain;
            }
        }
        /// <summary>
        /// Screen and world points differ only by the camera's position, with no projection or
        /// rotation: (10, 20, 0) with the camera at (0, 0, -10) gives (10, 20, -10). Unity maps
        /// through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x, p.y, p.z) + transform.position; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p - transform.position; }
        /// <summary>
        /// The ray always points along world forward, whatever the camera's rotation; in Unity it
        /// follows the camera's view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; set; }
        public Collider collider { get; set; }
    }

    /// <summary>Nothing is simulated: a ray through the pointer hits the enabled collider of the object the pointer is
    /// pressed on; any other ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            GameObject on = Input.Pressed;
            if (on == null || !on.activeInHierarchy || ray.origin != Camera.main.ScreenPointToRay(Input.mousePosition).origin) return false;
            Collider collider = on.mComponents.OfType<Collider>().FirstOrDefault(c => c.enabled);
            if (collider == null) return false;
            hit = new RaycastHit { collider = collider, transform = on.transform };
            return true;
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUILayout
    {
        public sealed class Option { }
        public static Option Width(float w) { return new Option(); }
        public static Option Height(float h) { return new Option(); }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void BeginVertical(params Option[] o) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params Option[] o) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params Option[] o) { }
    }
}

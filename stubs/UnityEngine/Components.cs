// Stand-in for the Unity engine: the other components the scripts use (animation, canvas, rendering, sound, camera).
namespace UnityEngine
{
    public class Animator : Behaviour { }
    public class CanvasGroup : Behaviour { }
    public class CanvasRenderer : Component { }
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
    public class ParticleSystem : Component { }
    public class AudioSource : Behaviour { }
    public class Collider : Component { }
}

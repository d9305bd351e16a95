// Stand-in for the Unity engine: namespaces the scripts name with using (their members come as the scripts call them).
namespace UnityEngine.Networking { internal static class Placeholder { } }
namespace UnityEngine.SocialPlatforms { internal static class Placeholder { } }
namespace UnityEngine.Assertions { internal static class Placeholder { } }

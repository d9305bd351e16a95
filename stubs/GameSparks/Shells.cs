// Stand-in for the GameSparks client API (shells; the backend issue fills them).
namespace GameSparks.Core { public class GSData { } public class GSRequestData : GSData { } public static class GS { } }
namespace GameSparks.Api { public class GSEventConsumer { } }
namespace GameSparks.Api.Requests { public class AuthenticationRequest { } public class RegistrationRequest { } public class ChangeUserDetailsRequest { } public class FacebookConnectRequest { } public class LogEventRequest { } public class GetDownloadableRequest { } }
namespace GameSparks.Api.Responses { public class AuthenticationResponse { } public class RegistrationResponse { } public class ChangeUserDetailsResponse { } public class LogEventResponse { } public class GetDownloadableResponse { } }
namespace GameSparks.Api.Messages { public class GSMessage { } }
namespace GameSparks.Platforms { public abstract class PlatformBase : UnityEngine.MonoBehaviour { public abstract IGameSparksTimer GetTimer(); public abstract string MakeHmac(string stringToHmac, string secret); public abstract IGameSparksWebSocket GetSocket(string url, System.Action<string> messageReceived, System.Action closed, System.Action opened, System.Action<string> error); } public interface IGameSparksTimer { } public interface IGameSparksWebSocket { } }
namespace GameSparks.RT { public class RTData { } public struct RTVector { } }
public class GameSparksSettings : UnityEngine.ScriptableObject { }

// Stand-in for the GameSparks client API: the replies to the requests. The server's pushed messages
// (GameSparks.Api.Messages) are not used: the stand-in server answers requests only.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse { }
    public class AuthenticationResponse : GSTypedResponse { }
    public class RegistrationResponse : GSTypedResponse { }
    public class ChangeUserDetailsResponse : GSTypedResponse { }
    public class GetDownloadableResponse : GSTypedResponse
    {
        public string Url { get { return BaseData.GetString("url"); } }
    }
}

namespace GameSparks.Api.Messages { }

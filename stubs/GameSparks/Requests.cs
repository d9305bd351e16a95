// Stand-in for the GameSparks client API: the requests the game sends.
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
    /// <summary>Runs the server script of the event key with the event attributes.</summary>
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        private string mEventKey;

        protected override string EventKey { get { return mEventKey; } }

        public LogEventRequest SetEventKey(string eventKey)
        {
            mEventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value) { return Set(key, value); }
        public LogEventRequest SetEventAttribute(string key, long value) { return Set(key, value); }
        public LogEventRequest SetEventAttribute(string key, GSData value) { return Set(key, value); }
        public LogEventRequest SetEventAttribute(string key, List<string> value) { return Set(key, value); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
        public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
        public RegistrationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
        public ChangeUserDetailsRequest SetOldPassword(string oldPassword) { return Set("oldPassword", oldPassword); }
        public ChangeUserDetailsRequest SetNewPassword(string newPassword) { return Set("newPassword", newPassword); }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
        public FacebookConnectRequest SetErrorOnSwitch(bool errorOnSwitch) { return Set("errorOnSwitch", errorOnSwitch); }
    }

    /// <summary>Asks for the URL of the downloadable file stored under the short code.</summary>
    public class GetDownloadableRequest : GSTypedRequest<GetDownloadableRequest, GetDownloadableResponse>
    {
        public GetDownloadableRequest SetShortCode(string shortCode) { return Set("shortCode", shortCode); }
    }
}

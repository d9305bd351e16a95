using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a failed request to the player. The text is the log-in or sign-up error for those
/// requests, else the reply's own error code (e.g. ERR010) when it carries one, else the generic
/// server error. The scenario number only goes to the log.
/// </summary>
public class ErrorHandler {

    public enum auth_type { none, login_t, create_t }

    private const string SERVER_ERROR = "server_error";
    private const string LOGIN_ERROR = "error_invalid_credentials";
    private const string CREATE_ERROR = "error_create_user";

    private static ErrorHandler mInstance;

    public static ErrorHandler Instance {
        get {
            if (mInstance == null) {
                mInstance = new ErrorHandler();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Hides the loading popup and shows the error; onAccept runs when the player accepts it.
    /// </summary>
    public void ServerError(int scenario, Dictionary<string, object> reply = null, Action onAccept = null, auth_type auth = auth_type.none) {
        string error = SERVER_ERROR;
        if (auth == auth_type.login_t) {
            error = LOGIN_ERROR;
        } else if (auth == auth_type.create_t) {
            error = CREATE_ERROR;
        } else if (reply != null && reply.ContainsKey("error")) {
            // A script error comes as {"error": {"error": "ERR010"}}.
            Dictionary<string, object> detail = reply["error"] as Dictionary<string, object>;
            if (detail != null && detail.ContainsKey("error") && detail["error"] is string) {
                error = (string)detail["error"];
            }
        }
        Debug.LogWarning("Server error " + scenario + ": " + error);

        LoadingPopupBehaviour.Instance.Hide(false);
        WarningPopupBehaviour.Instance.ShowError(Localization.Instance.Get(error), true, onAccept);
    }
}

/*
 * Parses a JSON server reply into its "result", "data" and "error" fields. A missing key gives an
 * empty string, or null for Data, and a value of another type also becomes null through the as
 * cast.
 */
using System.Collections.Generic;

public class RequestResponse
{
    private const string RESULT_KEY = "result";
    private const string DATA_KEY = "data";
    private const string ERROR_KEY = "error";

    public RequestResponse(string response)
    {
        var dict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;

        Result          = dict.ContainsKey(RESULT_KEY) ? dict[RESULT_KEY] as string : string.Empty;
        Data            = dict.ContainsKey(DATA_KEY) ? dict[DATA_KEY] as Dictionary<string, object> : null;
        Error           = dict.ContainsKey(ERROR_KEY) ? dict[ERROR_KEY] as string : string.Empty;
    }

    public string Result
    {
        get; private set;
    }

    public Dictionary<string, object> Data
    {
        get; private set;
    }

    public string Error
    {
        get; private set;
    }
}

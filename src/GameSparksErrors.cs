/// <summary>
/// Scenario numbers of errors reported from GameSparks replies.
/// </summary>
public enum GameSparksErrors {
    ServerError
}

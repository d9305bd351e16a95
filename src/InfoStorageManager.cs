/// <summary>
/// Keeps the match being played across the pre-game, match and post-game scenes.
/// </summary>
public class InfoStorageManager {

    private static InfoStorageManager mInstance;

    public static InfoStorageManager Instance {
        get {
            if (mInstance == null) {
                mInstance = new InfoStorageManager();
            }
            return mInstance;
        }
    }

    public GameInfoStore StoredMatchInfo { get; set; }

    // Set when a match ends so the scene it came from knows it is coming back from it.
    public bool ReturningFromMatch { get; set; }
}

// Stand-in for the ad service (UnityEngine.Advertisements): ads are not supported here, and no ad is shown.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { }
    public static class Advertisement { }
}

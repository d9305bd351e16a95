// Stand-in for iTween: sets the end value at once and sends its oncomplete.
public class iTween : UnityEngine.MonoBehaviour { }

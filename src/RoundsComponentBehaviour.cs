using UnityEngine;

/// <summary>
/// Empty placeholder component.
/// </summary>
public class RoundsComponentBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

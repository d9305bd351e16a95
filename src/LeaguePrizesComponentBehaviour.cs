using UnityEngine;

/// <summary>
/// Empty placeholder component.
/// </summary>
public class LeaguePrizesComponentBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Keeps this GameObject and its children alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}
}

/*
 * Keeps one configuration panel alive across scene loads that starts hidden and switches between
 * an options tab and a help tab. Other code reaches it through Instance. Show always reopens it on
 * the options tab. Each tab handler sets both tab graphics and both content objects, so only the
 * chosen tab shows as on.
 */
using UnityEngine;

public class ConfigSceneBehaviour : MonoBehaviour {

	// Static singleton property
	public static ConfigSceneBehaviour Instance
	{
		get {return mInstance;}
	}

	[SerializeField]
	private GameObject optionsTabOn;
	[SerializeField]
	private GameObject helpTabOn;

	[SerializeField]
	private GameObject optionsTabOff;
	[SerializeField]
	private GameObject helpTabOff;

	[SerializeField]
	private GameObject optionsComponent;
	[SerializeField]
	private GameObject helpComponent;

	// Static singleton instance
	private static ConfigSceneBehaviour mInstance = null;

	void Awake ()
	{
		// The first instance is kept, hidden and made persistent. Any later copy, for example from
		// reloading this scene, destroys itself.
		if (mInstance == null) {
			// save instance
			mInstance = this;
			Hide ();
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void Show ()
	{
		OnOptionsTabClicked ();
		gameObject.SetActive (true);
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
	}

	public void OnOptionsTabClicked(){
		optionsTabOn.SetActive (true);
		optionsTabOff.SetActive (false);

		helpTabOn.SetActive (false);
		helpTabOff.SetActive (true);

		optionsComponent.SetActive (true);
		helpComponent.SetActive (false);
	}

	public void OnHelpTabClicked(){
		optionsTabOn.SetActive (false);
		optionsTabOff.SetActive (true);

		helpTabOn.SetActive (true);
		helpTabOff.SetActive (false);

		optionsComponent.SetActive (false);
		helpComponent.SetActive (true);
	}

	public void OnExitTabClicked(){}
}

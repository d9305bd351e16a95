/*
 * Keeps one popup with a credits label. The first instance registers itself and hides at once, and
 * any later copy destroys its own game object. Start fills the label from the account balance and
 * subscribes to credit changes, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class NoEnergyDrinksPopup : MonoBehaviour{

	[SerializeField] Text creditsLabel;

	static NoEnergyDrinksPopup mInstance;

	#region class methods

	void Awake()
	{
		if(mInstance == null)
		{
			mInstance = this;
			// Deactivating inside Awake holds back Start until the first Show activates the
			// object, so the label is filled and the subscription made then.
			Hide();
		}
		else Destroy(gameObject);
	}

	void Start()
	{
		Credits = Account.Instance.Credits;
		Account.Instance.CreditsChange += OnCreditsChange;
	}

	void OnDestroy()
	{
		Account.Instance.CreditsChange -= OnCreditsChange;
	}

	#endregion

	#region public methods

	public static NoEnergyDrinksPopup Instance{
		get{return mInstance;}
	}

	/// <summary>

	/// Show this instance.

	/// </summary>

	public void Show()
	{
		gameObject.SetActive (true);
	}

	/// <summary>

	/// Hide this instance.

	/// </summary>

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	/// <summary>

	/// Opens the store scene.

	/// </summary>

	public void GoToStore()
	{
		ScenesManagerBehaviour.Instance.GoToShopScene();
	}

	#endregion

	#region getters/setters

	/// <summary>
	/// Write-only: setting it just shows the number as text, for example 120 becomes "120".
	/// </summary>
	int Credits{
		set{creditsLabel.text = value.ToString();}
	}

	#endregion

	#region private methods

	private void OnCreditsChange(int credits)
	{
		Credits = credits;
	}

	#endregion

}

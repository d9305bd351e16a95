/*
 * Runs the league scene's three-tab header. Each toggle callback, for prizes, rounds and league,
 * reorders the three button transforms and switches that tab's on and off labels. Start only
 * dismisses the shared loading popup.
 */
using UnityEngine;

public class LeagueSceneBehaviour : MonoBehaviour {
	#region constants
	#endregion

	#region structs and enums
	#endregion

	#region public fields
	#endregion

	#region serialized protected and private fields
	[SerializeField]
	private Transform prizesButtonTrans;
	
	[SerializeField]
	private GameObject prizesButtonOnText;
	
	[SerializeField]
	private GameObject prizesButtonOffText;
	
	[SerializeField]
	private Transform roundsButtonTrans;
	
	[SerializeField]
	private GameObject roundsButtonOnText;
	
	[SerializeField]
	private GameObject roundsButtonRightOffText;
	
	[SerializeField]
	private GameObject roundsButtonLeftOffText;
	
	[SerializeField]
	private Transform leagueButtonTrans;
	
	[SerializeField]
	private GameObject leagueButtonOnText;
	
	[SerializeField]
	private GameObject leagueButtonOffText;
	#endregion

	#region non-serialized protected and private fields
	#endregion

	#region public properties
	#endregion

	#region MonoBehaviour methods
	void Start() {
		LoadingPopupBehaviour.Instance.Hide(false);
	}
	#endregion

	#region public methods
	/// <summary>
	/// Selecting a tab gives it sibling index 2, the last of the three, so Unity's UI draws it
	/// above the other two. The on and off labels switch on both select and deselect, but the
	/// sibling order changes only on select.
	/// </summary>
	public void OnPrizesValueChanged(bool value) {
		if(value) {
			prizesButtonTrans.SetSiblingIndex(2);
			roundsButtonTrans.SetSiblingIndex(1);
			leagueButtonTrans.SetSiblingIndex(0);
			
			// Only selection touches the rounds tab's left off label. Deselecting prizes leaves it
			// as it is.
			roundsButtonLeftOffText.SetActive(value);
			
		}
		
		prizesButtonOnText.SetActive(value);
		prizesButtonOffText.SetActive(!value);
	}
	
	public void OnRoundsValueChanged(bool value) {
		if(value) {
			prizesButtonTrans.SetSiblingIndex(1);
			roundsButtonTrans.SetSiblingIndex(2);
			leagueButtonTrans.SetSiblingIndex(0);
			
			// Selecting rounds hides both of its off labels and shows its on label below. After
			// that, only the prizes and league handlers turn those off labels back on.
			roundsButtonLeftOffText.SetActive(!value);
			roundsButtonRightOffText.SetActive(!value);
		}
		
		roundsButtonOnText.SetActive(value);
	}
	
	public void OnLeagueValueChanged(bool value) {
		if(value) {
			prizesButtonTrans.SetSiblingIndex(0);
			roundsButtonTrans.SetSiblingIndex(1);
			leagueButtonTrans.SetSiblingIndex(2);
			
			// Selecting league turns on only the rounds tab's right off label. The left one keeps
			// whatever state it had.
			roundsButtonRightOffText.SetActive(value);
		}
		
		leagueButtonOnText.SetActive(value);
		leagueButtonOffText.SetActive(!value);
	}
	#endregion

	#region private and protected methods
	#endregion
}

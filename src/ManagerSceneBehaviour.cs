/*
 * Runs a two-tab screen. Start hides the loading popup, makes the manager tab current and asks the
 * offers popup to check, while two bool callbacks set the current tab, swap the two buttons'
 * sibling order and show or hide their label objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagerSceneBehaviour : MonoBehaviour {

	private const string TUTORIAL_MANAGER  = "A";
	private const string TUTORIAL_ACHIEVEMENTS  = "B";
	private const string TUTORIAL_CHAPTER_ON_DEMAND = "01";

    // ---------- Inspector ----------

	[SerializeField]
	private Transform achievementsButtonTrans;

	[SerializeField]
	private GameObject achievementsButtonOnText;

	[SerializeField]
	private GameObject achievementsButtonOffText;

	[SerializeField]
	private Transform managerButtonTrans;

	[SerializeField]
	private GameObject managerButtonOnText;

	[SerializeField]
	private GameObject managerButtonOffText;

	[SerializeField]
	private TutorialManager tutorial;

	// ---------- Variables ----------

	enum tab_t {
		/// <summary>
		/// Being 0, TAB_MANAGER is also the enum's default value.
		/// </summary>
		TAB_MANAGER = 0,
		TAB_ACHIEVEMENTS
	}

	private tab_t currentTab;

	// ---------- Operations ----------

	void Start(){

		LoadingPopupBehaviour.Instance.Hide(false);

		//first tab is the manager tab
		this.currentTab = tab_t.TAB_MANAGER;
		OffersPopupBehaviour.Instance.CheckOfferPopup ();
	}

	public void OnAchievementsValueChanged(bool value){

		// A later sibling under the same parent is drawn over earlier ones, so moving the selected
		// button to index 1 puts it on top.
		if(value){
			//the achievements tab is active
			achievementsButtonTrans.SetSiblingIndex (1);
			managerButtonTrans.SetSiblingIndex (0);

			// Within this branch value is true, so this line always hides the off label.
			achievementsButtonOffText.SetActive(!value);

		}

		achievementsButtonOnText.SetActive (value);
		currentTab = tab_t.TAB_ACHIEVEMENTS;
	}

	public void OnManagerValueChanged(bool value){

		if(value){
			//the manager tab is selected
			achievementsButtonTrans.SetSiblingIndex (0);
			managerButtonTrans.SetSiblingIndex (1);

			achievementsButtonOffText.SetActive (value);

		}

		currentTab = tab_t.TAB_MANAGER;
		managerButtonOnText.SetActive (value);
		// The on and off labels always get opposite states, so exactly one manager label shows.
		managerButtonOffText.SetActive (!value);
		
	}
}

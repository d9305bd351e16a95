/*
 * Switches a three-tab notifications screen. Each click handler turns on one content panel and
 * turns off the other two. It also swaps every tab button between its on and off graphics, and
 * reorders the three button transforms so the chosen tab gets sibling index 2, which draws it on
 * top in a Unity UI canvas. Start hides the loading popup and asks the offers popup to check for
 * an offer. It does not call any handler, so the first look comes from the scene setup.
 */
using UnityEngine;

public class NotificationsSceneBehaviour : MonoBehaviour
{

    #region INSPECTOR VARIABLES
    [SerializeField]
    private GameObject myTeamComponent;
    [SerializeField]
    private GameObject friendsComponent;
    [SerializeField]
    private GameObject genericComponent;
    
    [SerializeField]
    private Transform myTeamButtonTransform;
    [SerializeField]
    private GameObject myTeamButtonOn;
    [SerializeField]
    private GameObject myTeamButtonOff;
    [SerializeField]
    private Transform friendsButtonTransform;
    [SerializeField]
    private GameObject friendsButtonOn;
    /// <summary>
    /// The friends tab has two off graphics: friendsuttonOffRight shows while My Team is selected
    /// and friendsuttonOffLeft while Generic is selected.
    /// </summary>
    [SerializeField]
    private GameObject friendsuttonOffRight;
    [SerializeField]
    private GameObject friendsuttonOffLeft;
    [SerializeField]
    private Transform genericButtonTransform;
    [SerializeField]
    private GameObject genericButtonOn;
    [SerializeField]
    private GameObject genericButtonOff;
    #endregion

    #region UNITY_CALLBACKS
    private void Start()
    {
        LoadingPopupBehaviour.Instance.Hide(false);
        OffersPopupBehaviour.Instance.CheckOfferPopup ();
    }

    #endregion

    #region PUBLIC_METHODS
    public void OnMyTeamClick()
	{
        myTeamComponent.SetActive(true);
        friendsComponent.SetActive(false);
        genericComponent.SetActive (false);

        myTeamButtonOn.SetActive(true);
        myTeamButtonOff.SetActive(false);
        friendsButtonOn.SetActive(false);
        friendsuttonOffRight.SetActive(true);
        // The Left variant is turned off here as well; otherwise it would stay visible after
        // switching from Generic.
        friendsuttonOffLeft.SetActive(false);
        genericButtonOn.SetActive(false);
        genericButtonOff.SetActive(true);

        // Setting the indices from high to low leaves My Team at 2, Friends at 1 and Generic at 0,
        // whatever the order was before.
        myTeamButtonTransform.SetSiblingIndex(2);
        friendsButtonTransform.SetSiblingIndex(1);
        genericButtonTransform.SetSiblingIndex(0);
    }

    public void OnFriendsClick()
	{
        myTeamComponent.SetActive(false);
        friendsComponent.SetActive(true);
        genericComponent.SetActive (false);

        myTeamButtonOn.SetActive(false);
        myTeamButtonOff.SetActive(true);
        friendsButtonOn.SetActive(true);
        friendsuttonOffRight.SetActive(false);
        // Both friends off graphics hide, leaving only friendsButtonOn for the selected tab.
        friendsuttonOffLeft.SetActive(false);
        genericButtonOn.SetActive(false);
        genericButtonOff.SetActive(true);

        // Friends goes on top, with Generic in the middle and My Team at the bottom.
        myTeamButtonTransform.SetSiblingIndex(0);
        friendsButtonTransform.SetSiblingIndex(2);
        genericButtonTransform.SetSiblingIndex(1);
    }

	public void OnGenericClick()
	{
        myTeamComponent.SetActive(false);
        friendsComponent.SetActive(false);
        genericComponent.SetActive (true);

        myTeamButtonOn.SetActive(false);
        myTeamButtonOff.SetActive(true);
        friendsButtonOn.SetActive(false);
        friendsuttonOffRight.SetActive(false);
        friendsuttonOffLeft.SetActive(true);
        genericButtonOn.SetActive(true);
        genericButtonOff.SetActive(false);

        // Generic goes on top, followed by Friends, then My Team.
        myTeamButtonTransform.SetSiblingIndex(0);
        friendsButtonTransform.SetSiblingIndex(1);
        genericButtonTransform.SetSiblingIndex(2);
    }

	#endregion
}

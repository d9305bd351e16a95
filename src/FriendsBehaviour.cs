/*
 * Shows a paged grid of friend entries, ten per page, and offers a Facebook app invite. Show
 * stores the list, works out the page count and calls ResetFriends, which clears the grid and
 * starts the AddFriends coroutine to build one page one entry per frame. The page buttons move
 * currentPage and rebuild the grid through the same path. While enabled, the component listens to
 * UserPopupBehaviour.FriendRemoved, so a friend removed in that popup is dropped from both the
 * grid and the stored list. Inviting logs in to Facebook first when there is no access token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FriendsBehaviour : MonoBehaviour {
	private const int FRIENDS_PER_PAGE = 10;
	private const int MAX_NUM_FRIENDS = 50;
	private const string APP_LINK_PREFIX = "https://fb.me/";

    //==================================================================================================
    #region UI
    [SerializeField] private RectTransform gridRectTrans;
	[SerializeField] private GameObject noFriendsPanel;
	[SerializeField] private Text numFriends;
	[SerializeField] private Text numPag;
    #endregion

    //==================================================================================================
    #region Variables
    private Dictionary<string, FriendItemBehaviour> friendGameObjects = new Dictionary<string, FriendItemBehaviour>();
	private int currentPage;
	private int maxPage;
    private List<object> friendsList;

	/// <summary>
	/// The friend count label reads as count over the limit, so 12 friends gives "12/50".
	/// </summary>
	private int NumFriends { set {numFriends.text = value + "/" + MAX_NUM_FRIENDS;} }
	/// <summary>
	/// The page label shows the one-based page over maxPage, so currentPage 2 of 5 pages gives
	/// "3/5"; on the first page (value 0) the label is emptied.
	/// </summary>
	private int NumPag { set {numPag.text = value == 0 ? string.Empty : (value + 1) + "/" + maxPage;} }

	const string REQUEST_GIFT_SUCCESS = "request_gift_success";
	const string JOIN_GAME = "join_game";

	private static string[] READ_PERMISSIONS = new string[]{ "read_stream", "user_friends" };
    #endregion

    //==================================================================================================
    #region Monobehaviour functions
    private void Awake() {
        Hide();
        // The list starts empty so it is not null before Show supplies one.
        friendsList = new List<object>();
    }
	void OnEnable(){
		// The handler is attached only while enabled; OnDisable detaches it, checking first that
		// the popup singleton still exists.
		UserPopupBehaviour.Instance.FriendRemoved += OnFriendRemoved;

    }

    void OnDisable(){
        // Cancels any pending Invoke calls on this component.
        CancelInvoke();
		if(UserPopupBehaviour.Instance != null)
			UserPopupBehaviour.Instance.FriendRemoved -= OnFriendRemoved;
		NumPag = currentPage;
	}
    #endregion

    //==================================================================================================
    #region Public functions
    public void Show(List<object> friendsList)
    {
        gameObject.SetActive(true);
		this.friendsList = friendsList;
		// This is the ceiling of Count / 10: 23 friends give 2 + 1 = 3 pages, 20 give exactly 2,
		// and an empty list gives 0.
		maxPage = friendsList.Count/FRIENDS_PER_PAGE + (friendsList.Count % FRIENDS_PER_PAGE == 0 ? 0 : 1);
		// A shorter list keeps the user on its last page.
		currentPage = Mathf.Clamp(currentPage, 0, Mathf.Max(maxPage - 1, 0));
		numPag.enabled = true;
        // Here the empty panel reflects the whole list, not just the current page.
        noFriendsPanel.SetActive(friendsList.Count == 0);
        ResetFriends();
    }

	public void Hide(){
		gameObject.SetActive(false);
	}

    public void InviteFriendsByFB(){
		if (AccessToken.CurrentAccessToken == null){
			List<string> perms = new List<string>(){"public_profile", "user_friends"};
			FB.LogInWithReadPermissions(perms, OnFBLogin);
			return;
		}

		SendJoinRequests();
    }

	public void ResetFriends(){
		// Stops an AddFriends run still filling a previous page, so its remaining entries are not
		// added on top of the new page.
		StopAllCoroutines();
		Clear();
		NumPag = currentPage;
		StartCoroutine(AddFriends());
	}
    #endregion

    //==================================================================================================
    #region Private functions
    private void Clear(){
		foreach (KeyValuePair<string, FriendItemBehaviour> friend in friendGameObjects){
			// Destroy takes effect at the end of the frame; the dictionary is emptied at once so
			// the same ids can be added again.
			Destroy(friend.Value.gameObject);
		}
		friendGameObjects.Clear();
	}

	private void AddFriend(Dictionary<string, object> friendData) {
		FriendItemBehaviour instance = FriendItemBehaviour.InstantiateNew (friendData, gridRectTrans);
		if (instance != null) {
			// Entries are keyed by Id, and Dictionary.Add throws if the same id appears twice on
			// one page.
			friendGameObjects.Add (instance.Id, instance);
		}
    }

	private IEnumerator AddFriends(){
		NumFriends = friendsList.Count;
		// This also removes grid children that are not tracked in friendGameObjects. Because
		// Destroy is deferred, childCount stays the same during the loop and every index is
		// visited.
		if (gridRectTrans.childCount > 0){
			for (int i = 0; i < gridRectTrans.childCount; i++)
				Destroy (gridRectTrans.GetChild (i).gameObject);
		}
		// Page 2 covers indices 20 to 29; endIndex is capped at the list size, so with 23 friends
		// it shows 20 to 22.
		int startIndex = currentPage * FRIENDS_PER_PAGE;
		int endIndex = startIndex + FRIENDS_PER_PAGE;
		if (endIndex > friendsList.Count)
			endIndex = friendsList.Count;
		if (startIndex < endIndex){
			for (int i = startIndex; i < endIndex; i++)
			{
				Dictionary<string, object> friendData = friendsList[i] as Dictionary<string, object>;
				AddFriend(friendData);
				// Yields after each entry, so a page is built over several frames instead of in
				// one.
				yield return null;
			}
		}
	}
    #endregion

    //==================================================================================================
    #region Private callbacks
	private void OnFBLogin (ILoginResult result) {
		if (result != null) {
			// Errors and cancellations are only logged; invites are sent only after a login that
			// returned a raw result.
			if (!string.IsNullOrEmpty(result.Error)){
				var errorMessage = "Error - Check log for details";
				var errorDetails = "Error Response:\n" + result.Error;
				Debug.LogError(errorMessage + "\n" + errorDetails);
			}else if (result.Cancelled) {
				var cancelledMessage = "Cancelled - Check log for details";
				var cancelledDetails = "Cancelled Response:\n" + result.RawResult;
				Debug.LogError(cancelledMessage + "\n" + cancelledDetails);
			} else if (!string.IsNullOrEmpty(result.RawResult)) {
				SendJoinRequests();
			}
		} else {
			Debug.LogError (" Facebook Login Error: Response Null");
		}
	}

	private void SendJoinRequests (){
		string appLink = APP_LINK_PREFIX + FB.AppId;

		// Opens the Facebook app invite dialog with the link from ConfigAsset, passing no preview
		// image and no callback.
		FB.Mobile.AppInvite (new Uri (ConfigAsset.Instance.FacebookAppLink), null, null);
	}

	private void OnFriendRemoved(string friendId){
		if (friendGameObjects.ContainsKey(friendId)){
			Destroy(friendGameObjects[friendId].gameObject);
			friendGameObjects.Remove(friendId);
			// Matches on the "idUser" field of each stored friend; the cast throws if an item is
			// not a string-keyed dictionary.
			friendsList.RemoveAll(f => ((Dictionary<string, object>)f)["idUser"] as string == friendId);
			// The page count is recomputed but the grid is not rebuilt, so the freed slot stays
			// empty until the next ResetFriends.
			maxPage = friendsList.Count/FRIENDS_PER_PAGE + (friendsList.Count % FRIENDS_PER_PAGE == 0 ? 0 : 1);
			NumPag = currentPage;
			NumFriends = friendsList.Count;
			// Unlike Show, the empty panel here follows the entries left on the current page.
			noFriendsPanel.SetActive(friendGameObjects.Count == 0);
		}
	}
    #endregion

    //==================================================================================================
    #region UI Callbacks
    public void NextPageButton() {
		// Moves forward only while another page exists; with 3 pages, currentPage stops at 2.
		if (currentPage + 1 < maxPage) {
			currentPage++;
			NumPag = currentPage;
			ResetFriends();
		}
	}

	public void PrevPageButton() {
		if (currentPage - 1 >= 0) {
			currentPage--;
			NumPag = currentPage;
			ResetFriends();
		}
	}
    #endregion
}

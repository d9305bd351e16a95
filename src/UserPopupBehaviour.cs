/*
 * A singleton popup that shows another user's profile and lets the player send a friend invitation
 * or remove that user as a friend. Show fills every field from a UserOther through the setter-only
 * properties, remembers the user and opens the popup. The invite and remove buttons call the
 * backend with the stored user's id. A successful removal hides the popup and raises FriendRemoved
 * with that id, which FriendsBehaviour uses to drop the entry. Failures are passed to
 * ErrorHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserPopupBehaviour : MonoBehaviour {
	private static UserPopupBehaviour mInstance;

	/// <summary>
	/// Set by the first instance to wake, and kept while that instance is hidden.
	/// </summary>
	public static UserPopupBehaviour Instance { get { return mInstance; } }

	[SerializeField] private ScrollRect scroll;
	[SerializeField] private Text friendName;
	[SerializeField] private Text level;
	[SerializeField] private Text xp;
	[SerializeField] private Slider xpProgress;
	[SerializeField] private Text teamRate;
	[SerializeField] private Text formation;
	[SerializeField] private Image tactic;
	[SerializeField] private UILocalize tacticName;
	[SerializeField] private LineUpBehaviour lineUp;
	[SerializeField] private Text achievements;
	[SerializeField] private Text legend;
	[SerializeField] private Text trophies;
	[SerializeField] private Text album;
	[SerializeField] private Text winRate;
	[SerializeField] private Text game;
	[SerializeField] private Button inviteFriendBtn;
	[SerializeField] private Button removeFriendBtn;
	[SerializeField] private GameObject invitationSentIcon;
	[SerializeField] private CrestVisualBehaviour visualCrest;

	private UserOther mFriend;

	public string FriendTeamName { set { friendName.text = value; } }
	public int Level { set { level.text = value.ToString(); } }
	public int Xp { set { xp.text = value.ToString(); } }
	public float XpProgress {set {xpProgress.value = value; }}
	public int TeamRate { set { teamRate.text = value.ToString(); } }
	public string Formation { set { formation.text = value; } }
	/// <summary>
	/// The tactic number selects both the localization key, such as "tactic_3", and the sprite
	/// stored under "3"; a missing sprite key throws.
	/// </summary>
	public int Tactic { set { tacticName.Key = "tactic_" + value; tactic.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[value.ToString()]; } }
	public List<Player> Lineup { set {lineUp.Init(value);} }
	public int Achievements { set { achievements.text = value.ToString(); } }
	public int Story { set { legend.text = value.ToString () + "%"; } }
	public int Trophies { set { trophies.text = value.ToString(); } }
	public int Album { set { album.text = value.ToString(); } }
	public int WinRate { set { winRate.text = value.ToString () + "%"; } }
	public int Games { set { game.text = value.ToString(); } }
	/// <summary>
	/// Friends get the remove button, and everyone else gets the invite button.
	/// </summary>
	public bool IsFriend { set { inviteFriendBtn.gameObject.SetActive(!value); removeFriendBtn.gameObject.SetActive(value); } }
	public bool InvitationSent {set{ invitationSentIcon.SetActive(value); }}

	public event Action<string> FriendRemoved;

	private void Awake() {
		// The first instance becomes the singleton and starts hidden; any later copy destroys its
		// whole GameObject.
		if (mInstance == null) {
			mInstance = this;
			Hide();
		} else {
			Destroy(this.gameObject);
		}
	}

	void OnEnable(){
		// Each opening starts scrolled to the top.
		scroll.verticalNormalizedPosition = 1;
	}

	public void Show(UserOther user) {
		AudioManager.Instance.PlayOpenInfoPopup();
		// The fields are filled before the popup becomes visible.
		Init(user);
		this.gameObject.SetActive(true);
	}

	private void Init(UserOther friend)
	{
		mFriend = friend;

		FriendTeamName = friend.TeamName;
		visualCrest.DrawCrest(friend.Crest);
		Level = friend.Level;
		Xp = friend.Xp;
		XpProgress = Util.CalculateXpProgress(friend.Level, friend.Xp);
		TeamRate = friend.TeamRate;
		Formation = friend.Formation;
		Tactic = friend.Tactic;
		Lineup = friend.Lineup;
		this.Achievements = friend.Achievements;
		this.Story = friend.Story;
		Trophies = friend.Trophies;
		Album = friend.Album;
		// This is an integer percentage rounded down: 7 wins in 9 games gives 700 / 9 = 77. Zero
		// games shows 0 instead of dividing by zero.
		WinRate = friend.Games == 0 ? 0 : 100 * friend.WonGames / friend.Games;
		Games = friend.Games;
		IsFriend = friend.IsFriend;
		InvitationSent = friend.InvitationSent;
	}
	public void Hide(){
		this.gameObject.SetActive(false);
	}

    //==================================================================================================
    #region UICallbacks
    public void InviteFriend(){
		BackendRequests.InviteFriend(mFriend.Id,  OnInviteFriendDone);
	}

	public void RemoveFriend(){
		// Asks for confirmation first; only the confirm action calls the backend, and cancel does
		// nothing.
		WarningPopupBehaviour.Instance.Show(
			Localization.Instance.Get("remove_friend_confirm_title", Localization.StringModifier.TO_UPPER),
			Localization.Instance.Get("remove_friend_confirm_msg"),
			WarningPopupBehaviour.warning_severity_t.warning,
			() => {
				BackendRequests.DeleteFriend(mFriend.Id, OnRemoveFriendDone);
			},
			() => {});
	}
	#endregion

	#region UICallbaks
	private void OnInviteFriendDone(bool success, object data){
		if (success){
			WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get("invite_friend_success"), null, null);
			InvitationSent = true;
			// After an invitation both buttons are hidden, leaving only the sent icon.
			inviteFriendBtn.gameObject.SetActive(false);
			removeFriendBtn.gameObject.SetActive(false);
		} else {
			Dictionary<string, object> serverData = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, serverData);
		}
	}

	private void OnRemoveFriendDone(bool success, object data){
		if (success){
			// The popup is hidden before the event is raised, and the event fires only when it has
			// subscribers.
			Hide();
			WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get("remove_friend_success"), null, null);
			if (FriendRemoved != null)
				FriendRemoved(mFriend.Id);
		} else {
			Dictionary<string, object> serverData = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, serverData);
		}
	}
	#endregion
}

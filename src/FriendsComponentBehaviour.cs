/*
 * Loads the friend list from the backend, switches between that list and a user search panel, and
 * runs two countdowns. Start requests the list once and then schedules GetFriendsInvoke every
 * refreshRate seconds, which asks again only while the friend list is shown. OnGetFriendsDone
 * shows the list after every successful reply. Friend points and the two remaining times are read
 * only on the first success, which also starts one coroutine for each time. When either countdown
 * runs out it requests the list again, and the isFriendsScreen flag also decides which panel the
 * page buttons move.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class FriendsComponentBehaviour : MonoBehaviour {

    [SerializeField]
    private FriendsBehaviour friends;
    [SerializeField]
    private UserSearchBehaviour usersSearch;
    [SerializeField]
    private Text resetPrizesRemainingTimeLabel;
    [SerializeField]
    private Text resetMatchesRemainingTimeLabel;
    [SerializeField]
    private Text friendPointsLabel;
    [SerializeField]
    private FriendsPrizesPopupBehaviour prizesPopup;
    [SerializeField]
    private TutorialManager tutorial;
    /// <summary>
    /// In seconds, and used as both the first delay and the interval, so 120 gives a first refresh
    /// two minutes after Start and another every two minutes after that.
    /// </summary>
    [SerializeField]
    private float refreshRate = 120;
    


    /// <summary>
    /// Remaining times from the backend are treated as milliseconds, and each countdown tick
    /// removes this much.
    /// </summary>
    private const float SECOND_IN_MILISECONDS = 1000f;

    private int friendPoints;
    private double resetPrizesRemainingTimeRaw;
    /// <summary>
    /// Set on the first successful reply; later replies only redraw the list, so the points label
    /// and both countdowns keep their first values.
    /// </summary>
    private bool coroutinesStarted;
    private bool isFriendsScreen;

    void Start() {
        GetFriends();
        // Unity finds the method by this name string, so renaming GetFriendsInvoke would stop the
        // refresh without a compile error.
        InvokeRepeating("GetFriendsInvoke", refreshRate, refreshRate);
        OffersPopupBehaviour.Instance.CheckOfferPopup();
    }

    public void ShowFriends(List<object> friendsList) {
        isFriendsScreen = true;
        friends.Show(friendsList);
        usersSearch.Hide();
    }

    public void ShowUsersSearch() {
        isFriendsScreen = false;
        friends.Hide();
        usersSearch.Show();
    }

    /// <summary>
    /// Skips the request while search is shown, because a successful reply calls ShowFriends, which
    /// would hide the search panel.
    /// </summary>
    public void GetFriendsInvoke() {
        if (isFriendsScreen) {
            BackendRequests.GetFriends(OnGetFriendsDone);
        }
        
    }

    public void GetFriends() {
        BackendRequests.GetFriends(OnGetFriendsDone);
    }

    public void ShowPrizesPopup() {
        prizesPopup.Show(friendPoints, resetPrizesRemainingTimeRaw);
    }

    public void ShowTutorialOnDemand() {
        tutorial.ShowTutorialOnDemand((int)Tutorial.friends_help);
    }

    IEnumerator ResetPrizesTimeCountDown() {
        // Exits once the value drops below zero; the GetFriends refresh after the loop depends on
        // that exit.
        while (resetPrizesRemainingTimeRaw >= 0) {
            TimeSpan resetPrizesTimeSpan = TimeSpan.FromMilliseconds(resetPrizesRemainingTimeRaw);
            // Only the first character of each localized word is used as a unit suffix. For
            // example, 90,061,000 ms gives Days 1, Hours 1 and Minutes 1, each printed as two
            // digits followed by its letter, and seconds are not shown.
            char days = Localization.Instance.Get("days_key")[0];
            char hours = Localization.Instance.Get("hours_key")[0];
            char minutes = Localization.Instance.Get("minutes_key")[0];
            string resetPrizesFormatedTime = string.Format("{0:D2}" + days + " {1:D2}" + hours + " {2:D2}" + minutes, resetPrizesTimeSpan.Days, resetPrizesTimeSpan.Hours, resetPrizesTimeSpan.Minutes);
            resetPrizesRemainingTimeLabel.text = resetPrizesFormatedTime;
            yield return new WaitForSeconds(1);
            // Subtracts a full second each tick, so after the last second the value goes negative
            // and the loop ends.
            resetPrizesRemainingTimeRaw -= SECOND_IN_MILISECONDS;
        }
        GetFriends();
    }

    /// <summary>
    /// Keeps its time in a parameter, while the prizes time lives in a field that ShowPrizesPopup
    /// reads. Days are dropped, so 90,061,000 ms shows as 01:01:01.
    /// </summary>
    IEnumerator ResetMatchesTimeCountDown(double resetMatchesRemainingTimeRaw) {
        while (resetMatchesRemainingTimeRaw >= 0) {
            TimeSpan resetMatchesTimeSpan = TimeSpan.FromMilliseconds(resetMatchesRemainingTimeRaw);
            string resetMatchesFormatedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", resetMatchesTimeSpan.Hours, resetMatchesTimeSpan.Minutes, resetMatchesTimeSpan.Seconds);
            resetMatchesRemainingTimeLabel.text = resetMatchesFormatedTime;
            yield return new WaitForSeconds(1);
            resetMatchesRemainingTimeRaw -= SECOND_IN_MILISECONDS;
        }
        // Because coroutinesStarted stays true, this refresh redraws the list but restarts neither
        // countdown.
        GetFriends();
    }

    private void OnGetFriendsDone(bool success, object friendsObj) {
        // Unity's overloaded equality makes this false once the component is destroyed, so a reply
        // that arrives late leaves the destroyed UI alone.
        if (this != null) {
            if (success) {
                Dictionary<string, object> info = (Dictionary<string, object>)friendsObj;
                List<object> friendsList = (List<object>)info["friends"];
                ShowFriends(friendsList);
                if (!coroutinesStarted) {
                    coroutinesStarted = true;
                    friendPoints = Convert.ToInt32(info["pointsFriends"]);
                    friendPointsLabel.text = friendPoints.ToString();
                    // A negative value is clamped to 0, so the label shows zeros for one tick and
                    // then the countdown ends and triggers a refresh.
                    resetPrizesRemainingTimeRaw = Convert.ToSingle(info["endSeason"]) < 0 ? 0 : Convert.ToSingle(info["endSeason"]);
                    StartCoroutine(ResetPrizesTimeCountDown());
                    double resetMatchesRemainingTimeRaw = Convert.ToSingle(info["resetDate"]) < 0 ? 0 : Convert.ToSingle(info["resetDate"]);
                    StartCoroutine(ResetMatchesTimeCountDown(resetMatchesRemainingTimeRaw));

                }
            } else {
                Dictionary<string, object> errorData = friendsObj as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, errorData);
            }
            // Runs after both success and failure, so the loading popup is always closed.
            LoadingPopupBehaviour.Instance.Hide(false);
        }
    }

    public void NextPageButton() {
        if (isFriendsScreen) {
            friends.NextPageButton();
        } else {
            usersSearch.NextPageButton();
        }
    }

    public void PrevPageButton() {
        if (isFriendsScreen) {
            friends.PrevPageButton();
        } else {
            usersSearch.PrevPageButton();
        }
    }

}

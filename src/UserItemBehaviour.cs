/*
 * Builds one row of a user list from a backend user dictionary. InstantiateNew loads the UserItem
 * prefab from Resources, parents it and fills it through Init, which stores the id and pushes each
 * value into its UI element through write-only properties. GetUser and InviteFriend both send the
 * stored id. A successful user request opens a popup with the returned user, and a successful
 * invite shows the invited icon and hides the add button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UserItemBehaviour : MonoBehaviour {

    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text teamName;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Text teamValue;
    [SerializeField]
    private CrestVisualBehaviour visualCrest;
    [SerializeField]
    private GameObject addFriendButton;
    [SerializeField]
    private GameObject invitedFriendIcon;

    private string Id { get; set; }
    private string UserName { set { userName.text = value; } }
    private string TeamName { set { teamName.text = value; } }
    private int Level { set { level.text = value.ToString(); } }
    /// <summary>
    /// A team quality of zero or less is shown as "-".
    /// </summary>
    private int TeamValue { set { teamValue.text = value <= 0 ? "-" : value.ToString(); } }
    private bool IsFriend { set { addFriendButton.SetActive(!value); } }   
    private bool InvitationSent { set { invitedFriendIcon.SetActive(value); } }   
    private Crest Crest { set { visualCrest.DrawCrest(value); } }

    /// <summary>
    /// Returns null if the new instance has no UserItemBehaviour, and in that case the created
    /// object stays under parent without Init.
    /// </summary>
    public static UserItemBehaviour InstantiateNew(Dictionary<string, object> userData, Transform parent) {
        UserItemBehaviour itemBehaviour = null;
        GameObject prefab = Instantiate(Resources.Load("UserItem")) as GameObject;
        if (prefab != null) {
            prefab.transform.SetParent(parent);
            // SetParent keeps the world transform by default, so the local position and scale are
            // reset to sit at the parent's origin at normal size.
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            itemBehaviour = prefab.GetComponent<UserItemBehaviour>();
            if (itemBehaviour != null) {
                itemBehaviour.Init(userData);
            }
        }

        return itemBehaviour;
    }

    /// <summary>
    /// Relies on Id, which is set only by Init.
    /// </summary>
    public void GetUser() {
        BackendRequests.UserRequest(Id, OnGetUserDone);
    }

    public void OnGetUserDone(bool success, object userData) {
        if (success) {
            Dictionary<string, object> response = userData as Dictionary<string, object>;
            Dictionary<string, object> user = response["user"] as Dictionary<string, object>;
            UserOther userFriend = new UserOther(user);
            UserPopupBehaviour.Instance.Show(userFriend);
        } else {
            Dictionary<string, object> errorData = userData as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, errorData);
        }
    }

    public void InviteFriend() {
        BackendRequests.InviteFriend(Id, OnInviteFriendDone);        
    }

    private void Init(Dictionary<string, object> userData) {
        // Every key must be present, because the indexer throws for a missing key and the bool
        // casts throw for non-bool values.
        Id = userData["idUser"] as string;
        UserName = userData["publicName"] as string;
        TeamName = userData["teamName"] as string;
        Level = Convert.ToInt32(userData["level"]);
        TeamValue = Convert.ToInt32(userData["teamQuality"]);
        IsFriend = (bool)userData["isFriend"];
        InvitationSent = (bool)userData["isPetition"];
        Dictionary<string, object> crestDict = (Dictionary<string, object>)userData["crest"];
        Crest = new Crest(crestDict);
    }

    private void OnInviteFriendDone(bool success, object data) {
        if (success) {
            WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get("invite_friend_success"));
            // Setting IsFriend here only hides the add button, so the same row cannot send a
            // second invite.
            InvitationSent = true;
            IsFriend = true;
        } else {
            Dictionary<string, object> errorData = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, errorData);
        }
    }
}

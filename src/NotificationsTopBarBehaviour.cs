/*
 * Holds three unread counts for the notifications top bar (my team, friends and general) and shows
 * each one on its badges. Setting a count stores it, writes the number into every label of that
 * category, and shows the badges only when the count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notifications top bar behaviour.
/// </summary>
public class NotificationsTopBarBehaviour : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------
	[SerializeField] GameObject myTeamNotReadOff;
	[SerializeField] Text myTeamNotReadLabelOff;
	[SerializeField] GameObject myTeamNotReadOn;
	[SerializeField] Text myTeamNotReadLabelOn;
	[SerializeField] GameObject friendsNotReadOffLeft;
	[SerializeField] Text friendsNotReadLabelOffLeft;
	[SerializeField] GameObject friendsNotReadOffRight;
	[SerializeField] Text friendsNotReadLabelOffRight;
	[SerializeField] GameObject friendsNotReadOn;
	[SerializeField] Text friendsNotReadLabelOn;
	[SerializeField] GameObject generalNotReadOff;
	[SerializeField] Text generalNotReadLabelOff;
	[SerializeField] GameObject generalNotReadOn;
	[SerializeField] Text generalNotReadLabelOn;

	/// <summary>
	/// Values returned by the getters; they change only through the setters.
	/// </summary>
	int mMyTeamNotRead;
	int mFriendsNotRead;
	int mGeneralNotRead;
		

	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public int MyTeamNotRead
	{
		get { return mMyTeamNotRead; }
		// A count of zero or below hides both the off and on badges, but the labels still receive
		// the number.
		set { mMyTeamNotRead = value; myTeamNotReadLabelOff.text = value.ToString(); myTeamNotReadOff.SetActive(value > 0); myTeamNotReadLabelOn.text = value.ToString(); myTeamNotReadOn.SetActive(value > 0); }
	}

	public int FriendsNotRead
	{
		get { return mFriendsNotRead; }
		// Friends has two off badges, left and right, as well as the on badge, and all three
		// change together.
		set { mFriendsNotRead = value; friendsNotReadLabelOffLeft.text = value.ToString(); friendsNotReadOffLeft.SetActive(value > 0); friendsNotReadLabelOffRight.text = value.ToString(); friendsNotReadOffRight.SetActive(value > 0); friendsNotReadLabelOn.text = value.ToString(); friendsNotReadOn.SetActive(value > 0); }
	}

	public int GeneralNotRead
	{
		get { return mGeneralNotRead; }
		set { mGeneralNotRead = value; generalNotReadLabelOff.text = value.ToString(); generalNotReadOff.SetActive(value > 0); generalNotReadLabelOn.text = value.ToString(); generalNotReadOn.SetActive(value > 0); }
	}

	#endregion
}

/*
 * Builds one row of the friends list from a backend dictionary and wires its two actions.
 * InstantiateNew creates the row from the "FriendItem" prefab, and Init writes the id, name,
 * level, team quality, crest and two optional match scores straight into the UI. The challenge
 * button is disabled when "played" is true. GetUser and Challenge both request the friend's user
 * data by Id. The first opens a user popup; the second plays a sound and moves to the pre-game
 * scene once the rival's info is fetched. Failed requests go to ErrorHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FriendItemBehaviour : MonoBehaviour
{
	[SerializeField]
	private Text friendName = null;

	[SerializeField]
	private CrestVisualBehaviour crest = null;

	[SerializeField]
	private Text level = null;

	[SerializeField]
	private Text teamVaule = null;

	[SerializeField]
	private Text homeResult = null;

	[SerializeField]
	private Text awayResult = null;

	[SerializeField]
	private Image background = null;

	[SerializeField]
	private Button challengeButton = null;

	[SerializeField]
	private Color winResultColor = Color.white;

	[SerializeField]
	private Color loseResultColor = Color.white;

	[SerializeField]
	private Color tieResultColor = Color.white;

	/// <summary>
	/// Loads the "FriendItem" prefab and parents it under parent, with local position zero and
	/// scale one so it sits at the container's origin. Returns null if the prefab doesn't
	/// instantiate as a GameObject or lacks this component, and Init runs only when the component
	/// exists.
	/// </summary>
	public static FriendItemBehaviour InstantiateNew(Dictionary<string, object> friendData, Transform parent)
	{
		FriendItemBehaviour friendItemBehaviour = null;

		GameObject friendGameObject = Instantiate(Resources.Load("FriendItem")) as GameObject;

		if (friendGameObject != null)
		{
			friendGameObject.transform.SetParent(parent);
			friendGameObject.transform.localPosition = Vector3.zero;
			friendGameObject.transform.localScale = Vector3.one;

			friendItemBehaviour = friendGameObject.GetComponent<FriendItemBehaviour>();
			if (friendItemBehaviour != null)
			{
				friendItemBehaviour.Init(friendData);
			}
		}

		return friendItemBehaviour;
	}

	/// <summary>
	/// Set only by Init from "idUser"; GetUser and Challenge send it to the backend, so they need a
	/// row created through InstantiateNew.
	/// </summary>
	public string Id { get; private set; }

	public void GetUser()
	{
		// The response is handled by OnGetUserDone, which shows the user popup.
		BackendRequests.UserRequest(Id, OnGetUserDone, true);
	}

	public void Challenge()
	{
		// The same request with one more true flag; the response goes to OnRivalInfoLoaded, which
		// leads to the pre-game scene.
		BackendRequests.UserRequest(Id, OnRivalInfoLoaded, true, true);
	}

	private void Init(Dictionary<string, object> friendData)
	{
		// Indexing throws KeyNotFoundException if a key is absent, and Convert.ToInt32 throws on
		// non-numeric values, so the dictionary must carry every key read here.
		Id = friendData["idUser"] as string;

		FriendName = friendData["publicName"] as string;
		Level = Convert.ToInt32(friendData["level"]);
		TeamValue = Convert.ToInt32(friendData["teamQuality"]);

		Dictionary<string, object> auxCrest = (Dictionary<string, object>)friendData["crest"];
		Crest = new Crest(auxCrest);

		// The score is used only when the value is exactly a List<object> holding home goals then
		// away goals; null or any other type shows "-".
		List<object> auxMatchHome = (friendData["MatchHome"] != null && friendData["MatchHome"].GetType() == typeof(List<object>)) ? (List<object>)friendData["MatchHome"] : null;
        if (auxMatchHome != null)
        {
            int goalsHome = Convert.ToInt32(auxMatchHome[0]);
            int goalsAway = Convert.ToInt32(auxMatchHome[1]);

            // Coloured from the first number's side: [2,1] shows "2-1" in win colour, [1,1] in tie
            // colour and [0,3] in lose colour.
            Color homeResultColor = tieResultColor;
            if (goalsHome > goalsAway)
            {
                homeResultColor = winResultColor;
            }
            else if (goalsHome < goalsAway)
            {
                homeResultColor = loseResultColor;
            }

            HomeResult = goalsHome.ToString() + "-" + goalsAway;
			homeResult.color = homeResultColor;
        }
        else
        {
            // The colour is not touched here, so the text keeps whatever colour the prefab gives
            // it.
            HomeResult = "-";
        }

		// For MatchOut the comparison is inverted: [3,0] shows "3-0" in lose colour and [0,2]
		// shows "0-2" in win colour.
		List<object> auxMatchOut = (friendData["MatchOut"] != null && friendData["MatchOut"].GetType() == typeof(List<object>)) ? (List<object>)friendData["MatchOut"] : null;
        if (auxMatchOut != null)
        {
            int goalsHome = Convert.ToInt32(auxMatchOut[0]);
            int goalsAway = Convert.ToInt32(auxMatchOut[1]);

            Color awayResultColor = tieResultColor;
            if (goalsHome > goalsAway)
            {
                awayResultColor = loseResultColor;
            }
            else if (goalsHome < goalsAway)
            {
                awayResultColor = winResultColor;
            }

            AwayResult = goalsHome.ToString() + "-" + goalsAway;
			awayResult.color = awayResultColor;
        }
        else
        {
            AwayResult = "-";
        }

		// The unboxing cast throws if "played" is null or not a bool; the button stays
		// interactable only while no match has been played.
		bool played = (bool)friendData["played"];
		ToggleChallengeButton(!played);
	}

	/// <summary>
	/// Write-only properties that push values into UI components; no state is kept, so nothing can
	/// read back what was shown.
	/// </summary>
	private string FriendName
	{
		set { friendName.text = value; }
	}

	private int Level
	{
		set { level.text = value.ToString(); }
	}

	private int TeamValue
	{
		set { teamVaule.text = value.ToString(); }
	}

	private string HomeResult
	{
		set { homeResult.text = value; }
	}

	private string AwayResult
	{
		set { awayResult.text = value; }
	}

	private Crest Crest
	{
		set { crest.DrawCrest(value); }
	}

	/// <summary>
	/// On success, reads the "user" entry into a UserOther and heads to pre-game; otherwise the raw
	/// response is passed to ErrorHandler as a server error.
	/// </summary>
	private void OnRivalInfoLoaded(bool success, object data)
	{
		if (success)
		{
			AudioManager.Instance.PlayButton1Sound();
			Dictionary<string, object> auxData = data as Dictionary<string, object>;
			Dictionary<string, object> user = auxData["user"] as Dictionary<string, object>;

			UserOther rivalInfo = new UserOther(user);

			GoToPregame(rivalInfo);
		}
		else
		{
			Dictionary<string, object> auxData = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError((int)GameSparksErrors.ServerError, auxData, null, ErrorHandler.auth_type.none);
		}
	}

	/// <summary>
	/// The first FetchUserInfo callback stores gameInfo in InfoStorageManager before changing
	/// scene, so the pre-game scene can read it. The second goes to the start scene if the tutorial
	/// is finished, else to login.
	/// </summary>
	private void GoToPregame(UserOther rivalInfo)
	{
		GameInfoStore gameInfo = new GameInfoStore();
		gameInfo.SetRivalInfo(rivalInfo);

		gameInfo.FetchUserInfo(() =>
		{
			InfoStorageManager.Instance.StoredMatchInfo = gameInfo;
			ScenesManagerBehaviour.Instance.GoToPreGameScene();
		},
		() =>
		{
			if (Account.Instance.IsTutorialFinished)
			{
				ScenesManagerBehaviour.Instance.GoToStartScene();
			}
			else
			{
				ScenesManagerBehaviour.Instance.GoToLoginScene();
			}
		});
	}

	/// <summary>
	/// Same shape as OnRivalInfoLoaded, but it shows the user popup and plays no sound.
	/// </summary>
	private void OnGetUserDone(bool success, object userData)
	{
		if (success)
		{
			Dictionary<string, object> auxData = userData as Dictionary<string, object>;

			Dictionary<string, object> user = auxData["user"] as Dictionary<string, object>;

			UserOther otherUser = new UserOther(user);
			UserPopupBehaviour.Instance.Show(otherUser);
		}
		else
		{
			Dictionary<string, object> auxData = userData as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError((int)GameSparksErrors.ServerError, auxData, null, ErrorHandler.auth_type.none);
		}
	}

	/// <summary>
	/// Init calls this with the negation of "played".
	/// </summary>
	public void ToggleChallengeButton(bool toggle)
	{
		challengeButton.interactable = toggle;
	}
}

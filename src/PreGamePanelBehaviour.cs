using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// Class <c>PreGamePanelBehaviour</c> Defines the logic associated with the pre-game interface in which
/// user teams data and rival data are displayed previous a match.
/// See <c>GameManager</c> and <c>Player</c> for more information.
/// </summary>
public class PreGamePanelBehaviour : MonoBehaviour
{
	/// <summary>
	/// Localization identifier used to check if the ranking is finished.
	/// </summary>
	private const string RANKING_FINISHED_KEY = "ranking_finished_key";

	/// <summary>
	/// Localization identifier used in the ranking finished error popup.
	/// </summary>
	private const string RANKING_FINISHED_TITLE_KEY = "ERR012_title";

	/// <summary>
	/// Defines a reference to the user behaviour.
	/// </summary>
	[SerializeField]
	private PreGamePlayerBehaviour userInfoBehaviour;

	/// <summary>
	/// Defines a reference to the rival behaviour.
	/// </summary>
	[SerializeField]
	private PreGamePlayerBehaviour rivalInfoBehaviour;

	/// <summary>
	/// Defines a reference to the tickets label.
	/// </summary>
	[SerializeField]
	private Text ticketsLabel;

	/// <summary>
	/// Defines a reference to the scouts label.
	/// </summary>
	[SerializeField]
	private Text scoutsLabel;

	/// <summary>
	/// Defines a reference to the field assistants label.
	/// </summary>
	[SerializeField]
	private Text fieldAssistantsLabel;

	/// <summary>
	/// Defines a reference to the result button game object.
	/// </summary>
	[SerializeField]
	private GameObject resultButton;

	/// <summary>
	/// Defines a reference to the popup that indicates the user has no enough tickets.
	/// </summary>
	[SerializeField]
	private TicketsPopup noTicketsPopup;

	/// <summary>
	/// Defines a reference to the simulation ticket animator.
	/// </summary>
	[SerializeField]
	private Animator simulationTicketAnimator;

	/// <summary>
	/// Defines a reference to the result ticket animator.
	/// </summary>
	[SerializeField]
	private Animator resultTicketAnimator;

	/// <summary>
	/// Defines a reference to the ticket spent animation.
	/// </summary>
	[SerializeField]
	private AnimationClip ticketAnimation;

	/// <summary>
	/// Defines a reference to the gameinformation store used to store general game information.
	/// </summary>
	private GameInfoStore gameInfo;

	/// <summary>
	/// Defines if the match type is simulation.
	/// </summary>
	private bool isSimulation;

	/// <summary>
	/// Defines if the user already subtracted the user tickets.
	/// </summary>
	private bool substractTickets;

	/// <summary>
	/// Defines if a field assistant should be used.
	/// </summary>
	private bool useFieldAssistant;

	/// <summary>
	/// Defines if a video reward has to be showed.
	/// </summary>
	private bool isVideoReward;

	/// <summary>
	/// Subscribes to events.
	/// </summary>
	private void Awake()
	{
		// Account events are wired here rather than in OnEnable, so the labels keep updating while
		// the panel is inactive; OnDestroy must undo each subscription or the Account singleton
		// keeps this destroyed panel alive.
		Account.Instance.TicketsChange += OnTicketsChange;
		Account.Instance.ScoutChange += OnScoutChange;
		Account.Instance.FieldAssistantChange += OnFieldAssistantChange;
	}

	/// <summary>
	/// Unsubscribes from events.
	/// </summary>
	void OnDestroy()
	{
		Account.Instance.TicketsChange -= OnTicketsChange;
		Account.Instance.ScoutChange -= OnScoutChange;
		Account.Instance.FieldAssistantChange -= OnFieldAssistantChange;
	}

	/// <summary>
	/// Obtains and sets the user team data from storage previously the pre-game has been accessed.
	/// </summary>
	public void Show()
	{
		// These setters only write the labels; the values are pulled once here and then kept in
		// step by the Account change callbacks.
		Tickets = Account.Instance.Tickets;
		Scouts = Account.Instance.Scouts;
		FieldAssistants = Account.Instance.FieldAssistants;

		// gameInfo is cached for the whole visit: the play and retry requests read Rival and
		// CupMatchId from it, and ProcessMatchResponse fills and stores it again.
		gameInfo = InfoStorageManager.Instance.StoredMatchInfo;

		// Rival may be a UserStory, a UserExtended or a StaticFriendlyUser; only UserStory takes
		// the story Init overload with a StoryPlayer line-up and precomputed statistics.
		UserBase match = gameInfo.Rival;

		userInfoBehaviour.Init(
			true,
			Account.Instance.Crest,
			Account.Instance.TeamName,
			Account.Instance.TeamRate,
			gameInfo.UserLineUp,
			Account.Instance.Tactic,
			Account.Instance.StateTrainings);

		// An exact type test is used, so a subclass of UserStory would fall through to the
		// UserExtended cast below.
		if(match != null && match.GetType() == typeof(UserStory))
		{
			UserStory s = (UserStory)match;

			rivalInfoBehaviour.Init(
				false,
				s.Crest,
				s.TeamName,
				match.TeamRate,
				s.LineUp,
				s.Tactic,
				s.StatisticsInfo);
		}
		else // is UserExtended or StaticFriendlyUser --> Same parameters.
		{
			//Needed to unify UserExtended and StaticFriendlyUser types.
			UserExtended s = (UserExtended)match;

			// A null rival or any type not assignable to UserExtended throws an
			// InvalidCastException here, leaving the rival side unset.
			rivalInfoBehaviour.Init(
				false,
				s.Crest,
				s.TeamName,
				s.TeamRate,
				s.Lineup,
				s.Tactic,
				s.StateTrainings);
		}

		// The result shortcut is hidden until the tutorial ends; ProcessMatchResponse also forces
		// the game scene while the tutorial is unfinished.
		resultButton.SetActive(Account.Instance.IsTutorialFinished);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Called when the back button has been pressed.
	/// Goes to previous scene from the navigation stack and destroys the stored match data if
	/// scene being loaded is not the game one.
	/// </summary>
	public void OnBackButton()
	{
		// Ranking, start and super cup screens just pop the navigation stack; the stored match
		// data is cleared so the next pre-game screen fetches a fresh match.
		if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.RankingScene) || 
			ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.StartScene) ||
			ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.SuperCupScene))
		{
			InfoStorageManager.Instance.StoredMatchInfo = null;
			ScenesManagerBehaviour.Instance.GoBack();
		}
		else if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.StoryScene))
		{
			// The story screen is told it is returning from a match before the stored match data
			// is cleared.
			InfoStorageManager.Instance.ReturningFromMatch = true;
			InfoStorageManager.Instance.StoredMatchInfo = null;
			ScenesManagerBehaviour.Instance.GoBack();
		}
		else //Friendly Scene
		{
			// Any other origin, including friendlies, goes straight to the start scene and leaves
			// StoredMatchInfo as it is.
			ScenesManagerBehaviour.Instance.GoToStartScene();
		}
	}

	/// <summary>
	/// Called when the user wants to simulate the match.
	/// </summary>
	public void OnSimulateButton()
	{
		// isSimulation must be set before the request; the success callbacks read it to choose the
		// ticket animation and the scene to load.
		isSimulation = true;

		PlayMatch();
	}

	/// <summary>
	/// Called when the user wants to get the result of the match.
	/// </summary>
	public void OnResultButton()
	{
		isSimulation = false;

		PlayMatch();
	}

	/// <summary>
	/// Updates the user information with the new player list.
	/// </summary>
	/// <param name="newLineup">Updated lineup players</param>
	public void UpdateUserInfo(List<Player> newLineup)
	{
		userInfoBehaviour.UpdateInfo(newLineup);
	}

	#region Server requests

	/// <summary>
	/// Plays the match given the match type.
	/// </summary>
	private void PlayMatch()
	{
		// The route is chosen by the previous scene, which must agree with the rival type cast in
		// each branch. For any other scene no request is sent and nothing happens.
		if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.StoryScene))
		{
			// The first attempt always sends every flag as false; the error handlers resend the
			// request with the flags the user picked.
			BackendRequests.PlayMatchStory(
				((UserStory) gameInfo.Rival).Tactic,
				false,
				false,
				false,
				OnPlayStoryMatchDone);
		}
		else if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.RankingScene))
		{
			BackendRequests.PlayMatchRanking(
				((UserExtended) gameInfo.Rival).Id,
				false,
				false,
				false,
				OnPlayRankingMatchDone);
		}
		else if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.FriendsScene))
		{
			BackendRequests.PlayMatchFriend(((UserExtended) gameInfo.Rival).Id,
				false,
				false,
				OnPlayFriendlyMatchDone);
		}
		else if(ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.SuperCupScene))
		{
			BackendRequests.PlayMatchSuperCup(
				gameInfo.CupMatchId,
				false,
				false,
				false,
				OnPlaySuperCupMatchDone);
		}
	}
	#endregion

	#region Property setters

	/// <summary>
	/// Defines the number of tickets and changes the color of the label.
	/// </summary>
	private int Tickets
	{
		// Both this setter and its callbacks show zero or a negative count in red.
		set
		{
			ticketsLabel.text = value.ToString();
			ticketsLabel.color = value > 0 ? Color.white : Color.red;
		}
	}

	/// <summary>
	/// Defines the number of scouts and changes the color of the label.
	/// </summary>
	private int Scouts
	{
		set
		{
			scoutsLabel.text = value.ToString();
			scoutsLabel.color = value > 0 ? Color.white : Color.red;
		}
	}

	/// <summary>
	/// Defines the number of field assistants and changes the color of the label.
	/// </summary>
	private int FieldAssistants
	{
		set
		{
			fieldAssistantsLabel.text = value.ToString();
			fieldAssistantsLabel.color = value > 0 ? Color.white : Color.red;
		}
	}
	#endregion

	#region Account callbacks

	/// <summary>
	/// Callback called when the number of tickets changes.
	/// </summary>
	/// <param name="tickets">New number of tickets</param>
	private void OnTicketsChange(int tickets)
	{
		Tickets = tickets;
	}

	/// <summary>
	/// Callback called when the number of scouts changes.
	/// </summary>
	/// <param name="scouts">New number of scouts</param>
	private void OnScoutChange(int scouts)
	{
		Scouts = scouts;
	}

	/// <summary>
	/// Callback called when the number of field assistants changes.
	/// </summary>
	/// <param name="fieldAssistants">New number of field assistants</param>
	private void OnFieldAssistantChange(int fieldAssistants)
	{
		FieldAssistants = fieldAssistants;
	}
	#endregion

	#region Match data management

	/// <summary>
	/// Called when the play match ranking request finishes.
	/// </summary>
	/// <param name="ok">True if the request finishes successfully</param>
	/// <param name="data">If ok is false, an error has been raised. Otherwise, the received data associated with request</param>
	private void OnPlayRankingMatchDone(bool ok, object data)
	{
		// Every match callback shares this flow: on success it plays the ticket animation and
		// waits for it before reading the response.
		if (ok)
		{
			if(isSimulation)
			{
				simulationTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}
			else
			{
				resultTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}

			AudioManager.Instance.PlayTicketSpent();

			// The coroutine waits for the animation length, so the scene change comes only after
			// the ticket spend has played.
			StartCoroutine(ProcessMatchResponse(data, ticketAnimation.length));
		}
		else
		{
			// See if the error is a RuntimeError:
			Dictionary<string, object> dic = (Dictionary<string, object>)data;
			// Error payloads are dictionaries; only a ".LogEventResponse" with a nested "error"
			// code is handled here, and any other error goes to the generic server error handler.
			string cid = (string)dic["@class"];
			if (cid.Equals(".LogEventResponse"))
			{
				Dictionary<string, object> remoteError = (Dictionary<string, object>)dic["error"];
				if (remoteError.ContainsKey("error"))
				{
					string error = (string)remoteError["error"];

					if (error.Equals("ERR001")) // No more tickets available
					{
						// The popup callback resends with substractTickets set; the flag is never
						// reset, so every later retry on this panel also asks the server to use
						// tickets.
						noTicketsPopup.Show(() =>
						{
							substractTickets = true;

							// Ticket retries send useFieldAssistant and isVideoReward.
							BackendRequests.PlayMatchRanking(
								((UserExtended) gameInfo.Rival).Id,
								substractTickets,
								useFieldAssistant,
								isVideoReward,
								OnPlayRankingMatchDone);
						});
					}
					else if(error.Equals("ERR012")) //Reward has been found or rewards have been exhausted
					{
						// Confirming the popup runs the same navigation as the back button,
						// leaving the pre-game screen.
						WarningPopupBehaviour.Instance.Show(
							Localization.Instance.Get(RANKING_FINISHED_TITLE_KEY, Localization.StringModifier.TO_UPPER),
							Localization.Instance.Get(RANKING_FINISHED_KEY),
							WarningPopupBehaviour.warning_severity_t.warning,
							() =>
							{
								OnBackButton();
							});
					}
					else if (error.Equals("ERR011")) // Field assistant needed
					{
						// When the field assistant unlock reward is not yet reached, the user is
						// sent to the line-up scene, and dismissing does nothing; otherwise a
						// helper popup is offered.
						if (!FieldAssistantsBlockedByLevel())
						{
							WarningPopupBehaviour.Instance.Show(
								Localization.Instance.Get("match_go_to_lineup", Localization.StringModifier.TO_UPPER),
								Localization.Instance.Get("match_go_to_lineup_desc"),
								WarningPopupBehaviour.warning_severity_t.warning,
								() =>
								{
									ScenesManagerBehaviour.Instance.GoToLineUpScene();
								},
								() => { /*Void*/ });
						}
						else
						{
							// The lambda parameter hides the isVideoReward field, so the field is
							// set through this; a video reward sends the assistant flag as false.
							HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.FIELD_ASSISTANT, (bool isVideoReward) =>
							{
								useFieldAssistant = !isVideoReward;
								this.isVideoReward = isVideoReward;

								BackendRequests.PlayMatchRanking(
									((UserExtended) gameInfo.Rival).Id,
									substractTickets,
									!isVideoReward,
									isVideoReward,
									OnPlayRankingMatchDone);
							});
						}
					}
				}
				else
				{
					ErrorHandler.Instance.ServerError(0, dic);
				}
			}
			else
			{
				ErrorHandler.Instance.ServerError(0, dic);
			}
		}
	}

	/// <summary>
	/// Called when the play match story request finishes.
	/// </summary>
	/// <param name="ok">True if the request finishes successfully</param>
	/// <param name="data">If ok is false, an error has been raised. Otherwise, the received data associated with request</param>
	public void OnPlayStoryMatchDone(bool ok, object data)
	{
		if (ok)
		{
			if(isSimulation)
			{
				simulationTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}
			else
			{
				resultTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}

			AudioManager.Instance.PlayTicketSpent();

			StartCoroutine(ProcessMatchResponse(data, ticketAnimation.length));
		}
		else
		{
			// See if the error is a RuntimeError:
			Dictionary<string, object> dic = (Dictionary<string, object>)data;
			string cid = (string)dic["@class"];
			if (cid.Equals(".LogEventResponse"))
			{
				Dictionary<string, object> remoteError = (Dictionary<string, object>)(dic["error"]);
				if (remoteError.ContainsKey("error"))
				{
					string error = (string)remoteError["error"];

					if (error.Equals("ERR001")) // No more tickets available
					{
						// This story retry passes the field assistant choice made earlier, if any.
						noTicketsPopup.Show(() =>
						{
							substractTickets = true;

							BackendRequests.PlayMatchStory(
								((UserStory) gameInfo.Rival).Tactic,
								substractTickets,
								useFieldAssistant,
								isVideoReward,
								OnPlayStoryMatchDone);
						});
					}
					else if(error.Equals("ERR012")) //Reward has been found or rewards have been exhausted
					{
						WarningPopupBehaviour.Instance.Show(
							Localization.Instance.Get(RANKING_FINISHED_TITLE_KEY, Localization.StringModifier.TO_UPPER),
							Localization.Instance.Get(RANKING_FINISHED_KEY),
							WarningPopupBehaviour.warning_severity_t.warning,
							() =>
							{
								OnBackButton();
							});
					}
					else if (error.Equals("ERR011")) // Field assistant needed
					{
						if (!FieldAssistantsBlockedByLevel())
						{
							WarningPopupBehaviour.Instance.Show(
								Localization.Instance.Get("match_go_to_lineup", Localization.StringModifier.TO_UPPER),
								Localization.Instance.Get("match_go_to_lineup_desc"),
								WarningPopupBehaviour.warning_severity_t.warning,
								() =>
								{
									ScenesManagerBehaviour.Instance.GoToLineUpScene();
								},
								() => { /*Void*/ });
						}
						else
						{
							// Both the field and useFieldAssistant are set for later ticket
							// retries; the request itself reads the lambda argument.
							HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.FIELD_ASSISTANT, (bool isVideoReward) =>
							{
								useFieldAssistant = !isVideoReward;
								this.isVideoReward = isVideoReward;

								BackendRequests.PlayMatchStory(
									((UserStory) gameInfo.Rival).Tactic,
									substractTickets,
									!isVideoReward,
									isVideoReward,
									OnPlayStoryMatchDone);
							});
						}
					}
				}
				else
				{
					ErrorHandler.Instance.ServerError(0, dic);
				}
			}
			else
			{
				ErrorHandler.Instance.ServerError(0, dic);
			}
		}
	}

	/// <summary>
	/// Called when the play match friendly request finishes.
	/// </summary>
	/// <param name="ok">True if the request finishes successfully</param>
	/// <param name="data">If ok is false, an error has been raised. Otherwise, the received data associated with request</param>
	private void OnPlayFriendlyMatchDone(bool ok, object data)
	{
		if (ok)
		{
			if(isSimulation)
			{
				simulationTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}
			else
			{
				resultTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}

			AudioManager.Instance.PlayTicketSpent();

			StartCoroutine(ProcessMatchResponse(data, ticketAnimation.length));
		}
		else
		{
			// See if the error is a RuntimeError:
			Dictionary<string, object> dic = (Dictionary<string, object>)data;
			string cid = (string)dic["@class"];
			if (cid.Equals(".LogEventResponse"))
			{
				Dictionary<string, object> remoteError = (Dictionary<string, object>)dic["error"];
				if (remoteError.ContainsKey("error"))
				{
					string error = (string)remoteError["error"];

					// Friendly matches handle only ERR011; other handled codes fall through
					// silently with no popup.
					if (error.Equals("ERR011")) // Field assistant needed
					{
						if (!FieldAssistantsBlockedByLevel())
						{
							WarningPopupBehaviour.Instance.Show(
								Localization.Instance.Get("match_go_to_lineup", Localization.StringModifier.TO_UPPER),
								Localization.Instance.Get("match_go_to_lineup_desc"),
								WarningPopupBehaviour.warning_severity_t.warning,
								() =>
								{
									ScenesManagerBehaviour.Instance.GoToLineUpScene();
								},
								() => { /*Void*/ });
						}
						else
						{
							HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.FIELD_ASSISTANT, (bool isVideoReward) =>
							{
								useFieldAssistant = !isVideoReward;
								this.isVideoReward = isVideoReward;

								// The friendly request has no ticket flag, so substractTickets is
								// never sent for friendlies.
								BackendRequests.PlayMatchFriend(
									((UserExtended) gameInfo.Rival).Id,
									!isVideoReward,
									isVideoReward,
									OnPlayFriendlyMatchDone);
							});
						}
					}
				}
				else
				{
					ErrorHandler.Instance.ServerError(0, dic);
				}
			}
			else
			{
				ErrorHandler.Instance.ServerError(0, dic);
			}
		}
	}

	/// <summary>
	/// Called when the play super cup request finishes.
	/// </summary>
	/// <param name="ok">True if the request finishes successfully</param>
	/// <param name="data">If ok is false, an error has been raised. Otherwise, the received data associated with request</param>
	private void OnPlaySuperCupMatchDone(bool ok, object data)
	{
		if (ok)
		{
			if(isSimulation)
			{
				simulationTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}
			else
			{
				resultTicketAnimator.Play(ticketAnimation.name, -1, 0);
			}

			AudioManager.Instance.PlayTicketSpent();

			StartCoroutine(ProcessMatchResponse(data, ticketAnimation.length));
		}
		else
		{
			// See if the error is a RuntimeError:
			Dictionary<string, object> dic = (Dictionary<string, object>)data;
			string cid = (string)dic["@class"];
			if (cid.Equals(".LogEventResponse"))
			{
				Dictionary<string, object> remoteError = (Dictionary<string, object>)dic["error"];
				if (remoteError.ContainsKey("error"))
				{
					string error = (string)remoteError["error"];

					// The super cup has no ERR012 branch; that code is ignored here.
					if (error.Equals("ERR001")) // No more tickets available
					{
						noTicketsPopup.Show(() =>
						{
							substractTickets = true;

							BackendRequests.PlayMatchSuperCup(
								gameInfo.CupMatchId,
								substractTickets,
								useFieldAssistant,
								isVideoReward,
								OnPlaySuperCupMatchDone);
						});
					}
					else if (error.Equals("ERR011")) // Field assistant needed
					{
						if (!FieldAssistantsBlockedByLevel())
						{
							WarningPopupBehaviour.Instance.Show(
								Localization.Instance.Get("match_go_to_lineup", Localization.StringModifier.TO_UPPER),
								Localization.Instance.Get("match_go_to_lineup_desc"),
								WarningPopupBehaviour.warning_severity_t.warning,
								() =>
								{
									ScenesManagerBehaviour.Instance.GoToLineUpScene();
								},
								() => { /*Void*/ });
						}
						else
						{
							HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.FIELD_ASSISTANT, (bool isVideoReward) =>
							{
								useFieldAssistant = !isVideoReward;
								this.isVideoReward = isVideoReward;

								BackendRequests.PlayMatchSuperCup(
									gameInfo.CupMatchId,
									substractTickets,
									!isVideoReward,
									isVideoReward,
									OnPlaySuperCupMatchDone);
							});
						}
					}
				}
				else
				{
					ErrorHandler.Instance.ServerError(0, dic);
				}
			}
			else
			{
				ErrorHandler.Instance.ServerError(0, dic);
			}
		}
	}

	/// <summary>
	/// Checks if any level unlock reward is pending to show in order to prevent triggering field assistants popup, otherwise.
	/// </summary>
	/// <returns>True if the user level reaches the field assistants unlock level</returns>
	private bool FieldAssistantsBlockedByLevel()
	{
		bool fieldAssistantsBlocked = false;

		// If several rewards unlock field assistants, the last one enumerated wins, and the order
		// depends on the dictionary. With no such reward the result is false.
		foreach(KeyValuePair<int, LevelUnlockReward.LevelUnlockRewardTypeBase> reward in CacheBehaviour.Instance.LevelUnlockRewards)
		{
			if(reward.Value != null && reward.Value.GetType() == typeof(LevelUnlockReward.LevelUnlockRewardTypeItem))
			{
				if(((LevelUnlockReward.LevelUnlockRewardTypeItem)reward.Value).HelperUnlock == Enums.ShopItem_t.FIELD_ASSISTANT)
				{
					int level = reward.Key;

					// For example, an unlock at level 5 gives true for an account at level 5 or
					// above.
					fieldAssistantsBlocked = Account.Instance.Level >= level;
				}
			}
		}

		return fieldAssistantsBlocked;
	}

	/// <summary>
	/// Obtains data from match request and navigates to game or postgame scene depending on the game type.
	/// </summary>
	/// <param name="data">Match request data</param>
	/// <param name="animationWaitTime">Animation time used to refresh resources</param>
	/// <returns>Enumerator parameter needed to start coroutine.</returns>
	private IEnumerator ProcessMatchResponse(object data, float animationWaitTime)
	{
		// The loading popup covers the animation wait and the parsing; it is left for the next
		// scene to close.
		LoadingPopupBehaviour.Instance.Show(false);
		yield return new WaitForSeconds(animationWaitTime);

		Dictionary<string, object> dataDic = data as Dictionary<string, object>;

		// Missing keys throw KeyNotFoundException and a non-dictionary response makes dataDic
		// null, which ends the coroutine before any scene change.
		Dictionary<string, object> matchDic = dataDic["Match"] as Dictionary<string, object>;
		List<object> comments = (List<object>)matchDic["Partido"];
		int goalsT1 = Convert.ToInt32(matchDic["team1Goals"]);
		int goalsT2 = Convert.ToInt32(matchDic["team2Goals"]);
		gameInfo.FetchGameEvents(comments, goalsT1, goalsT2);

		Dictionary<string, object> prizesDic = matchDic["Prize"] as Dictionary<string, object>;
		gameInfo.GetPrizes(prizesDic);

		//COMPETITION INFO:
		int stadium = Convert.ToInt32(matchDic["Stadium"]);
		Dictionary<string, object> competitionInfo = (Dictionary<string, object>)matchDic["Competition"];
		gameInfo.SetCompetitionInfo(competitionInfo, stadium);

		// The filled gameInfo is stored before the rewards and level-ups are added; it is the same
		// object, so the game and post-game scenes see those later additions too.
		InfoStorageManager.Instance.StoredMatchInfo = gameInfo;

		// REWARDS INFO:
		int level = Convert.ToInt32(matchDic["level"]);
		Account.Instance.Level = level;

		int competitionPoints = Convert.ToInt32(matchDic["competitionPoints"]);

		List<object> rewardsList = (List<object>)dataDic["listreward"];
		gameInfo.SetRewardsInfo(rewardsList);

		//List of level ups
		gameInfo.SetLevelUps((List<object>)dataDic["listLevelUp"]);

		// SET NEW USER INFO:
		Account.Instance.WonGames = Convert.ToInt32(matchDic["matchesWon"]);
		Account.Instance.Games = Convert.ToInt32(matchDic["matchesPlayed"]);
		Account.Instance.Xp = Convert.ToInt32(matchDic["xp"]);
		Account.Instance.Credits = Convert.ToInt32(matchDic["credits"]);
		// Setting Tickets and FieldAssistants raises the Account events, which refresh this
		// panel's labels through the callbacks.
		Account.Instance.Tickets = Convert.ToInt32(matchDic["tickets"]);
		Account.Instance.EnergyDrinks = Convert.ToInt32(matchDic["energyDrinks"]);
		Account.Instance.Story = Convert.ToInt32(matchDic["legends"]);
		Account.Instance.Album = Convert.ToInt32(matchDic["cardsPlayer"]);
		Account.Instance.HasPackets = (bool)matchDic["hasPackets"];
		Account.Instance.FieldAssistants = Convert.ToInt32(dataDic["fieldAssistant"]);

		List<object> idTradingCardList = dataDic["idTradingCardList"] as List<object>;
		// Entries that are not strings become null in the list rather than failing.
		List<string> players = idTradingCardList.ConvertAll<string>(p => p as string);

		gameInfo.Players = players;
		gameInfo.HasInjured = (bool) dataDic["hasInjured"];
		gameInfo.HasSanctioned = (bool) dataDic["hasSanctioned"];

		// Simulations and every match before the tutorial ends play out in the game scene;
		// otherwise only the result screen is shown.
		if(isSimulation || !Account.Instance.IsTutorialFinished)
		{
			ScenesManagerBehaviour.Instance.GoToGameScene();
		}
		else
		{
			ScenesManagerBehaviour.Instance.GoToPostGameScene();
		}
	}
	#endregion
}

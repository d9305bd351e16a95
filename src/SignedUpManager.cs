/*
 * Runs a drag-and-drop lineup editor that moves player cards between an album window and a lineup
 * window, checks each move against a team-value cap and the players' conditions, and saves the
 * lineup before the scene changes. Start reads the account's team rate and cap, initializes both
 * windows, hooks every slot's click, pointer and drop events, and loads the deck and team from the
 * backend. A slot's pointer-down sets hoveredPlayer, the drag handlers carry that card with the
 * mouse, and a drop on a slot is routed by whether the slot is empty. Accepted moves go through
 * UpdateTeamValue, which keeps currentTeamValue, Account.TeamRate and both labels in step, while
 * changeMade decides whether SaveAlbum sends the team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SignedUpManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	private const string NOT_ENOUGH_PLAYERS_TITLE = "not_enough_players_title";
	private const string NOT_ENOUGH_PLAYERS_MESSAGE = "not_enough_players_message";

	/// <summary>
	/// Tells which window a card belongs to; the drop handlers pick a case by comparing the dragged
	/// card's value with the target slot's.
	/// </summary>
	public enum window_t { ALBUM, LINEDUP };
	public enum invalid_change_t { NONE, TEAM_VALUE, SANCTIONED, INJURED, SANCTIONED_AND_INJURED };

	[SerializeField]
	private SignedUpAlbumManager albumWindow;
	[SerializeField]
	private SignedUpLinedUpManager lineUpWindow;

	[SerializeField]
	private Text maxTeamValueLabel;
	[SerializeField]
	private Text currentTeamValueLabel;
	[SerializeField]
	private InvalidChangePopupBehaviour invalidChangePopup;
	[SerializeField]
	private Text teamPointsRemainingLabel;

	[SerializeField]
	private MenusButtonBehaviour menusButton;

	[SerializeField]
	private SignedUpCardPopupBehaviour cardPopup;

	[SerializeField]
	private TutorialManager tutorial;

	/// <summary>
	/// hoveredPlayer is set by a slot's pointer-down and is the card OnBeginDrag picks up;
	/// draggedPlayer is that card for as long as the drag lasts.
	/// </summary>
	private SignedUpPlayerBehaviour draggedPlayer;
	private SignedUpPlayerBehaviour hoveredPlayer;

    /// <summary>
    /// Saved when a drag starts so OnEndDrag can put the card back where it was.
    /// </summary>
    private Transform formerParent;
    private Vector3 formerPosition;
    /// <summary>
    /// Depth from this object to the main camera, used when converting the mouse position to a
    /// world point.
    /// </summary>
    private float zDistance;

    private bool isDragging;

	private int maxTeamValue;
	private int currentTeamValue;

	/// <summary>
	/// Account.TeamRate is reset to this value when the save is abandoned or fails.
	/// </summary>
	private int initTeamValue;

	/// <summary>
	/// Set only by a drop that leaves the benches complete, and it decides whether SaveAlbum sends
	/// anything to the backend.
	/// </summary>
	private bool changeMade;

	private void Start() {
		zDistance = Vector3.Distance(transform.position, Camera.main.transform.position);
		WindowSlotBehaviour slot = null;

		initTeamValue = Account.Instance.TeamRate;
		maxTeamValue = Account.Instance.MaxQuality;
		maxTeamValueLabel.text = maxTeamValue.ToString();
		currentTeamValue = Account.Instance.TeamRate;
		currentTeamValueLabel.text = currentTeamValue.ToString();
		teamPointsRemainingLabel.text = (maxTeamValue - currentTeamValue).ToString();
		// Both windows are initialized before their SlotList is walked below.
		albumWindow.Init();
		lineUpWindow.Init();
		lineUpWindow.OnClearButton += OnClearButtonClicked;

		// The album slots and the lineup slots get the same four handlers, so a drop is handled
		// the same way in either window.
		for(int i = 0; i < albumWindow.SlotList.Count; i++) {
			slot = albumWindow.SlotList[i];
			slot.OnPlayerClicked += OnPlayerClicked;
			slot.OnPointerEntersSlot += OnMouseDownOverSlot;
			slot.OnPointerExitsSlot += OnMouseUpFromSlot;
			slot.OnDropOverSlot += OnDropOverSlot;
		}

		for(int i = 0; i < lineUpWindow.SlotList.Count; i++) {
			slot = lineUpWindow.SlotList[i];
			slot.OnPlayerClicked += OnPlayerClicked;
			slot.OnPointerEntersSlot += OnMouseDownOverSlot;
			slot.OnPointerExitsSlot += OnMouseUpFromSlot;
			slot.OnDropOverSlot += OnDropOverSlot;
		}

		FetchUserInfo();

		// SaveAlbum runs before a menu scene change and is given the action that performs it.
		menusButton.RegisterPreChangeSceneAction(SaveAlbum);

		// Completing forced tutorial step 8 saves first and goes to the start scene only once the
		// save calls back.
		tutorial.ShowTutorialForced(8, ()=> {
			SaveAlbum(()=>{
				ScenesManagerBehaviour.Instance.GoToStartScene();
			});
		});
	}

	private void OnDestroy() {
		WindowSlotBehaviour slot = null;

		// Removes exactly the handlers Start added.
		lineUpWindow.OnClearButton -= OnClearButtonClicked;

		for(int i = 0; i < albumWindow.SlotList.Count; i++) {
			slot = albumWindow.SlotList[i];
			slot.OnPlayerClicked -= OnPlayerClicked;
			slot.OnPointerEntersSlot -= OnMouseDownOverSlot;
			slot.OnPointerExitsSlot -= OnMouseUpFromSlot;
			slot.OnDropOverSlot -= OnDropOverSlot;
		}

		for(int i = 0; i < lineUpWindow.SlotList.Count; i++) {
			slot = lineUpWindow.SlotList[i];
			slot.OnPlayerClicked -= OnPlayerClicked;
			slot.OnPointerEntersSlot -= OnMouseDownOverSlot;
			slot.OnPointerExitsSlot -= OnMouseUpFromSlot;
			slot.OnDropOverSlot -= OnDropOverSlot;
		}
	}

    public void OnMouseDownOverSlot(SignedUpPlayerBehaviour signedUpPlayer) {
        hoveredPlayer = signedUpPlayer;
    }

    public void OnMouseUpFromSlot() {
        hoveredPlayer = null;
    }

	//Arranca el drag
	public void OnBeginDrag(PointerEventData eventData) {
        // A drag starts only if a slot's pointer-down set hoveredPlayer and no drag is running;
        // otherwise OnDrag and OnEndDrag do nothing either.
        if (hoveredPlayer != null && !isDragging) {
            draggedPlayer = hoveredPlayer;
            formerParent = draggedPlayer.RectTransform.parent;
            formerPosition = draggedPlayer.transform.position;
            draggedPlayer.RectTransform.SetParent(transform);
			// With raycasts off, the pointer reaches the slot under the card, so that slot
			// receives the drop.
			draggedPlayer.ToggleBlockRaycast(false);
			isDragging = true;
        }
    }

    //Se está en drag
    public void OnDrag(PointerEventData eventData) {
        if (draggedPlayer != null && isDragging) {
            // Converts the mouse position at zDistance depth, then keeps this object's z so the
            // card stays in its plane.
            Vector3 posUpdated = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zDistance));
            draggedPlayer.RectTransform.position = new Vector3(posUpdated.x, posUpdated.y, transform.position.z);
        }
    }

    //Se termina el drag
    public void OnEndDrag(PointerEventData eventData) {
        // The card always goes back to its old parent and position; whether a move was accepted
        // shows only in what the windows store in their slots.
        if (draggedPlayer != null && isDragging) {
            draggedPlayer.RectTransform.SetParent(formerParent);
            draggedPlayer.RectTransform.position = formerPosition;
			draggedPlayer.ToggleBlockRaycast(true);
			draggedPlayer = null;
			isDragging = false;
        }
    }

	public void ShowTutorialOnDemand() {
		tutorial.ShowTutorialOnDemand(0);
	}

	private void SaveAlbum(Action goAction) {
		// With unsaved changes and incomplete benches, confirming the warning restores the initial
		// team rate and leaves without saving, while cancelling keeps the player in the scene.
		if(changeMade) {
			if(!lineUpWindow.TeamBenchsComplete()) {
				string title = Localization.Instance.Get(NOT_ENOUGH_PLAYERS_TITLE, Localization.StringModifier.TO_UPPER);
				string message = Localization.Instance.Get(NOT_ENOUGH_PLAYERS_MESSAGE);

				WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.warning,() => {
					Account.Instance.TeamRate = initTeamValue;
					GoToScene(goAction);
				}, () => { });
			} else {
				Dictionary<string, object> data = lineUpWindow.CreateInfoToSet();
				// A team is sent only when the dictionary has exactly 25 entries; otherwise the
				// rate is restored and error 4 is shown.
				if(data != null && data.Count == 25) {
					BackendRequests.SendPlayerTeam(data, lineUpWindow.CardsOutTCIds, (bool ok, System.Object result) => {
						if(ok) {
							Dictionary<string, object> response = (Dictionary<string, object>)result;
							// On success the server's teamQuality becomes the account's TeamRate
							// before leaving.
							int newTeamValue = System.Convert.ToInt32(response["teamQuality"]);
							Account.Instance.TeamRate = newTeamValue;
							GoToScene(goAction);
						} else {
							// On failure goAction is not called, so the scene stays open after the
							// error.
							Account.Instance.TeamRate = initTeamValue;
							Dictionary<string, object> failResult = result as Dictionary<string, object>;
							ErrorHandler.Instance.ServerError(0, failResult);
						}
					});
				} else {
					Account.Instance.TeamRate = initTeamValue;
					ErrorHandler.Instance.ServerError(4);
				}
			}
		} else {
			// Without changes nothing is sent, but incomplete benches still bring up the same
			// warning before leaving.
			if(!lineUpWindow.TeamBenchsComplete()) {
				string title = Localization.Instance.Get(NOT_ENOUGH_PLAYERS_TITLE, Localization.StringModifier.TO_UPPER);
				string message = Localization.Instance.Get(NOT_ENOUGH_PLAYERS_MESSAGE);

				WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.warning,() => {
					Account.Instance.TeamRate = initTeamValue;
					GoToScene(goAction);
				}, () => { });
			} else {
				//Cambio la escena
				GoToScene(goAction);
			}
		}
	}

	private void FetchUserInfo() {
		BackendRequests.GetPlayerDeck((bool ok, System.Object result) => {
			if(ok) {
				Dictionary<string, object> data = (Dictionary<string, object>)result;
				// The album players come from data["album"]["players"], and the lineup is loaded
				// only after the album is set.
				Dictionary<string, object> album = (Dictionary<string, object>)data["album"];
				List<object> albumPlayers = (List<object>)album["players"];

				albumWindow.SetAlbumPlayers(albumPlayers);

				TeamStore teamStore = new TeamStore();
				teamStore.GetTeamInfo(() => {
					LoadingPopupBehaviour.Instance.Hide(false);
					lineUpWindow.SetTeamPlayers(teamStore.FieldPlayersInfo, teamStore.BenchPlayersInfo, teamStore.NSummonedPlayersInfo);
				}, () => {
					LoadingPopupBehaviour.Instance.Hide(false);
					ErrorHandler.Instance.ServerError(0, null, () => {
						ScenesManagerBehaviour.Instance.GoToStartScene();
					});
				});
			} else {
				ErrorHandler.Instance.ServerError(0, null, () => {
					// When the deck request fails, the player goes to the start scene once the
					// tutorial is finished, and to login before that.
					if(Account.Instance.IsTutorialFinished) {
						ScenesManagerBehaviour.Instance.GoToStartScene();
					} else {
						ScenesManagerBehaviour.Instance.GoToLoginScene();
					}
				});
			}
		});
	}

	private void OnDropOverSlot(WindowSlotBehaviour windowSlot) {
		if(isDragging) {
			if(windowSlot.IsSlotEmpty()) {
				PlaceOverEmptySlot(windowSlot);
			} else {
				PlaceOverPlayerSlot(windowSlot);
			}
		}

		// This check runs even when no drag is in progress.
		if(windowSlot.StoredPlayer != draggedPlayer && lineUpWindow.TeamBenchsComplete()) {
			changeMade = true;
		}

		// Returns the card to its place; a later OnEndDrag from the event system does nothing
		// because draggedPlayer is already null.
		OnEndDrag(null);
	}

	private void PlaceOverPlayerSlot(WindowSlotBehaviour windowSlot) {
        int teamRateDifference = 0;
        
        SignedUpPlayerBehaviour playerSlot = windowSlot.StoredPlayer;

        SignedUpManager.window_t draggedPlayerWindow = draggedPlayer.WindowType;
        SignedUpManager.window_t windowSlotWindow = playerSlot.WindowType;

        Player draggedPlayerInfo = draggedPlayer.PlayerInfo; 
        Player playerSlotInfo = playerSlot.PlayerInfo;

        // Album card onto a lineup card: the difference is the dragged card's quality minus that
        // of the card it replaces. For example, with current 80, max 100, dragged 30 and replaced
        // 12, the difference is 18 and 98 is allowed, leaving 2 points.
        if (draggedPlayerWindow == SignedUpManager.window_t.ALBUM && windowSlotWindow == SignedUpManager.window_t.LINEDUP) {
            teamRateDifference = CalculateTeamRateDifference(draggedPlayerInfo, playerSlotInfo);
            // The lineup player who would leave the team must be neither sanctioned nor injured.
            if (!DoesChangeExceedTeamValue(teamRateDifference) && !IsPlayerSanctionedOrInjured(playerSlotInfo.Condition)) {
                UpdateTeamValue(teamRateDifference);
                albumWindow.SwapPlayer(playerSlotInfo, draggedPlayerInfo);
                lineUpWindow.PutDraggedPlayerInTeam(draggedPlayerInfo, windowSlot, false);
            }
        } else if (draggedPlayerWindow == SignedUpManager.window_t.LINEDUP && windowSlotWindow == SignedUpManager.window_t.ALBUM) {
            // Lineup card onto an album card: the album card comes in, and the dragged lineup
            // player must be neither sanctioned nor injured.
            teamRateDifference = CalculateTeamRateDifference(playerSlotInfo, draggedPlayerInfo);
            if (!DoesChangeExceedTeamValue(teamRateDifference) && !IsPlayerSanctionedOrInjured(draggedPlayerInfo.Condition)) {
                UpdateTeamValue(teamRateDifference);
                albumWindow.SwapPlayer(draggedPlayerInfo, playerSlotInfo);
                lineUpWindow.PutPlayerInTeam(playerSlotInfo, draggedPlayerInfo);
            }
        } else if (draggedPlayerWindow == SignedUpManager.window_t.LINEDUP && windowSlotWindow == SignedUpManager.window_t.LINEDUP) {
            // Lineup onto lineup only swaps, with no value check; album onto album matches no case
            // and does nothing.
            lineUpWindow.SwapPlayerInBench(draggedPlayerInfo, windowSlot);
        }
    }

    private void PlaceOverEmptySlot(WindowSlotBehaviour windowSlot) {
        int teamRateDifference = 0;
        
        SignedUpPlayerBehaviour playerSlot = windowSlot.StoredPlayer;

        SignedUpManager.window_t draggedPlayerWindow = draggedPlayer.WindowType;
        // The slot's window is read from its card object, which stays in the slot even when its
        // PlayerInfo is null.
        SignedUpManager.window_t windowSlotWindow = playerSlot.WindowType;

        Player draggedPlayerInfo = draggedPlayer.PlayerInfo;
        if (draggedPlayerWindow == SignedUpManager.window_t.ALBUM && windowSlotWindow == SignedUpManager.window_t.LINEDUP) {
            // Filling an empty lineup slot from the album adds the card's full quality.
            teamRateDifference = CalculateTeamRateDifference(draggedPlayerInfo);
            if (!DoesChangeExceedTeamValue(teamRateDifference)) {
                UpdateTeamValue(teamRateDifference);
                albumWindow.RemovePlayerFromAlbum(draggedPlayerInfo);
                lineUpWindow.PutDraggedPlayerInTeam(draggedPlayerInfo, windowSlot, false);
            }
        } else if (draggedPlayerWindow == SignedUpManager.window_t.LINEDUP && windowSlotWindow == SignedUpManager.window_t.LINEDUP) {
            // Moving within the lineup hides the dragged card and costs no team value.
            draggedPlayer.ToggleCard(false); // Apago la card.
            lineUpWindow.PutDraggedPlayerInTeam(draggedPlayerInfo, windowSlot, true);
        }
    }

    private void UpdateTeamValue(int difference) {        
        currentTeamValue += difference;
		// Keeps the account's TeamRate in step with every accepted move.
		Account.Instance.TeamRate = currentTeamValue;
        currentTeamValueLabel.text = currentTeamValue.ToString();
        teamPointsRemainingLabel.text = (maxTeamValue - currentTeamValue).ToString();
    }

    private bool IsPlayerSanctionedOrInjured(Condition condition) {
        bool hasErrors = false;
        
        bool isInjured = condition.Injured > 0;
        bool isSactioned = condition.NumSanctioned > 0;
        // An injury count above 0 or a sanction count above 0 blocks the move, and the popup shows
        // which of the two applies, or both.
        hasErrors = isInjured || isSactioned; 

        if (hasErrors) {
            invalid_change_t errorType = invalid_change_t.NONE;
            
            if (isInjured && isSactioned) {
                errorType = invalid_change_t.SANCTIONED_AND_INJURED;
            } else if (isSactioned) {
                errorType = invalid_change_t.SANCTIONED;
            } else if (isInjured) {
                errorType = invalid_change_t.INJURED;
            } 

            invalidChangePopup.Show(errorType, condition);
        }

        return hasErrors;
    }

    private bool DoesChangeExceedTeamValue(int difference) {
        // Only going strictly above the cap is rejected: with current 90 and max 100, a difference
        // of 10 reaches 100 and is allowed, while 11 is rejected.
        bool error = (currentTeamValue + difference) > maxTeamValue;
        if (error) {
            invalid_change_t errorType = invalid_change_t.TEAM_VALUE;
            invalidChangePopup.Show(errorType, null);
        }

        return error;
    }

    private int CalculateTeamRateDifference(Player playerIn, Player playerOut = null) {
	    // Without a player going out, the outgoing rate is 0; a negative result lowers the team
	    // value.
	    int playerOutRate = playerOut == null ? 0 : playerOut.Card.Quality;
		int difference = playerIn.Card.Quality - playerOutRate;

        return difference;
    }

    private void OnClearButtonClicked(int difference, List<Player> playersToAddToAlbum) {
        // The lineup window supplies the value change and the players it cleared, who go back into
        // the album.
        UpdateTeamValue(difference);
        albumWindow.AddPlayersToAlbum(playersToAddToAlbum);
    }

	private void GoToScene(Action goAction) {
		// With a null action, nothing happens and the scene stays.
		if(goAction != null) {
			goAction();
		}
	}

	//Muestra el popup de la carta
	private void OnPlayerClicked(PlayerCard playerInfo) {
		cardPopup.ShowCard(playerInfo);
	}

}

/*
 * Drives one player card on the lineup screen. The card has two faces, a full player card and a
 * compact field card, and IsPlayerCardActive switches between them. SetPlayerInfo builds a Player
 * from a server dictionary, then ShowCards fills both faces and recomputes attack and defense.
 * Unity's drag interfaces work with the LineupManager, FieldManager and CalledUpManager
 * singletons: a drop onto this card hands it to the field or the bench. Dropping an object tagged
 * "Energy Drink" asks the backend to raise the player's condition, and the reply updates the
 * account, this card and the field statistics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LineUpCard : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDropHandler
{
	private const string MAX_CONDITION_TITLE = "max_condition_title";
	private const string MAX_CONDITION_MESSAGE = "max_condition_message";

	[SerializeField]
	private GameObject playerCard;
	[SerializeField]
	private GameObject lineUpFieldCard;
	private VisualCardPlayer playerVisual;
	private VisualCardLineUpField lineUpFieldVisual;
	private Player myPlayer;
	private FieldSlotBehaviour myFieldSlot;
	/// <summary>
	/// Starts true, so a new card shows its player face; the property setter below also swaps which
	/// child object is active.
	/// </summary>
	private bool isPlayerCardActive = true;
	/// <summary>
	/// Set by LineUpOnDrop when a drop lands on this card while it shows its field face; OnEndDrag
	/// reads it to decide whether to restore the player face.
	/// </summary>
	private bool droppedInField;

	/// <summary>
	/// Guards OnClick so the click that ends a drag does not open the player popup.
	/// </summary>
	private bool isDragging;

	private int updatedAttackValue;
	private int updatedDefenseValue;

	private CanvasGroup myCGroup;

	# region Properties

	public Player MyPlayer {
		get {
			return myPlayer;
		}
		set {
			myPlayer = value;
		}
	}

	public bool IsPlayerCardActive {
		get {
			return isPlayerCardActive;
		}
		set {
			// True shows playerCard and hides lineUpFieldCard; false does the reverse.
			isPlayerCardActive = value;
			if(value) {
				EnablePlayerCard();
			} else {
				EnableLineUpFieldCard();
			}
		}
	}

	public FieldSlotBehaviour MyFieldSlot {
		get {
			return myFieldSlot;
		}
		set {
			myFieldSlot = value;
		}
	}

	public int UpdatedDefenseValue {
		get {
			return updatedDefenseValue;
		}
	}

	public int UpdatedAttackValue {
		get {
			return updatedAttackValue;
		}
	}

	private void Awake()
	{
		playerVisual = GetComponentInChildren<VisualCardPlayer>();
		lineUpFieldVisual = lineUpFieldCard.GetComponent<VisualCardLineUpField>();
		myCGroup = GetComponent<CanvasGroup>();
	}

	# endregion

	# region Interface Handlers

	/// <summary>
	/// Runs on the card under the pointer. The lineup drop logic runs first, so a dragged energy
	/// drink also passes through LineUpOnDrop before it is handled.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		LineUpOnDrop(eventData);
		if(eventData.pointerDrag != null) {
			if(eventData.pointerDrag.CompareTag("Energy Drink")) {
				UseEnergyDrinks();
			}
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		// If the drag did not end on the field and the card was switched to its field face, as the
		// CardDragged setter does, it goes back to its player face.
		if(!droppedInField && !isPlayerCardActive) {
			IsPlayerCardActive = true;
		}
		isDragging = false;
		FieldManager.Instance.DraggedFromBench = false;
		myCGroup.alpha = 1.0f;
	}

	public void OnClick (BaseEventData eventData)
	{
		if(!isDragging) {
			LineupManager.Instance.ShowCardPopUp(this);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		isDragging = true;
		FieldManager.Instance.DraggedFromBench = true;
	}

	# endregion

	public void SetPlayerInfo (Dictionary<string, object> liveInfo)
	{
		// The card id and its level together pick the cached PlayerCard, and the Condition is
		// built from the same dictionary.
		string cardId = (string)liveInfo["idCard"];
		int levelCard = Convert.ToInt32(liveInfo["level"]);
		PlayerCard card = CacheBehaviour.Instance.GetPlayerCard(cardId, levelCard);
		Condition condition = new Condition(liveInfo);
		SetPlayer(card, condition);
		ShowCards();
	}

	public void ShowCards()
	{
		ShowPlayerVisual();
		ShowLineUpFieldVisual();
		SetNewValues();
	}

	public void ShowPlayerCard ()
	{
		ShowCards();
	}

	public string GetIdTradingCard ()
	{
		string idTradingCard = string.Empty;
		if(myPlayer != null) {
			idTradingCard = myPlayer.Condition.IdTradingCard;
		}
		return idTradingCard;
	}

	public AbstractCard.Position_t GetFieldPosition ()
	{
		return myPlayer.Card.Position;
	}

	/// <summary>
	/// Modifiers show only on the field face. A sanctioned player gets the warning effect but keeps
	/// full stats, while injury or a wrong position also halves attack and defense.
	/// </summary>
	public void ActivateModifiers(bool injured, bool sanctioned, bool wrongPosition = false)
	{
		if(!isPlayerCardActive) {
			bool showHandicap = injured || sanctioned || wrongPosition;
			bool showWarning = injured || wrongPosition;
			lineUpFieldVisual.ActiveWarningEffect(showHandicap);
			SetNewValues(showWarning);
		}
	}

	public void SetCondition (int condition)
	{
		MyPlayer.Condition.ConditionValue = condition;
		playerVisual.Condition = condition;
		lineUpFieldVisual.Condition = condition;
	}

	public void RefreshCondition ()
	{
		playerVisual.ShowCondition(myPlayer.Condition);
		lineUpFieldVisual.ShowCondition(myPlayer.Condition);
		bool injured = myPlayer.Condition.Injured > 0;
		bool sanctioned = myPlayer.Condition.NumSanctioned > 0;
		ActivateModifiers(injured, sanctioned);
	}

	/// <summary>
	/// Example: attack 75 with handicap gives 37.5, floored to 37. An equipment card with
	/// AttackValue 5 raises this to 42 and marks attack as boosted. Equipment values of zero or
	/// less add nothing. Both faces and the cached fields receive the same results.
	/// </summary>
	public void SetNewValues (bool handicap = false)
	{
		string equipmentId = myPlayer.Condition.EquipmentId;

		float attackValue = MyPlayer.Card.ProgressValues.AttackValue * (handicap ? .5f : 1.0f);
		float defenseValue = MyPlayer.Card.ProgressValues.DefenseValue * (handicap ? .5f : 1.0f);
		int finalAttack = Mathf.FloorToInt(attackValue);
		int finalDefense = Mathf.FloorToInt(defenseValue);
		bool boosterAttack = false;
		bool boosterDefense = false;

		if(!string.IsNullOrEmpty(equipmentId)) {
			EquipmentCard equipment = CacheBehaviour.Instance.GetEquipmentCard(equipmentId);
			if(equipment.AttackValue > 0) {
				finalAttack += equipment.AttackValue;
				boosterAttack = true;
			}

			if(equipment.DefenseValue > 0) {
				finalDefense += equipment.DefenseValue;
				boosterDefense = true;
			}
		}

		lineUpFieldVisual.ChangeAttackValue(finalAttack, boosterAttack);
		lineUpFieldVisual.ChangeDefenseValue(finalDefense, boosterDefense);
		playerVisual.ChangeAttackValue(finalAttack, boosterAttack);
		playerVisual.ChangeDefenseValue(finalDefense, boosterDefense);
		updatedAttackValue = finalAttack;
		updatedDefenseValue = finalDefense;
	}

	public void UseEnergyDrinks ()
	{
		// A request goes to the backend only when condition is under 100. At 100 or more, a
		// localized info popup is shown and nothing is sent.
		if(myPlayer.Condition.ConditionValue < 100) {
			BackendRequests.UseEnergyDrink(MyPlayer.Condition.IdTradingCard, OnUseEnergyDrinkDone);
		} else {
			string noUse = Localization.Instance.Get(MAX_CONDITION_TITLE);
			string noUseMsg = Localization.Instance.Get(MAX_CONDITION_MESSAGE);
			WarningPopupBehaviour.Instance.Show(noUse, noUseMsg, WarningPopupBehaviour.warning_severity_t.info);
		}
	}

	public void SetAppeal()
	{
		myPlayer.Condition.SetAppeal();
	}

	public void SetHealing ()
	{
		myPlayer.Condition.SetHealing();
	}


	# region Private Methods

	private void ShowPlayerVisual()
	{
		playerVisual.ShowCard(myPlayer.Card, false);
		playerVisual.ShowCondition(myPlayer.Condition);
		SetNewValues();
	}

	private void ShowLineUpFieldVisual()
	{
		lineUpFieldVisual.ShowCard(myPlayer.Card, false);
		lineUpFieldVisual.ShowCondition(myPlayer.Condition);
	}

	private void EnablePlayerCard()
	{
		playerCard.SetActive(true);
		lineUpFieldCard.SetActive(false);
	}

	private void EnableLineUpFieldCard()
	{
		playerCard.SetActive(false);
		lineUpFieldCard.SetActive(true);
	}

	private void SetPlayer(PlayerCard card, Condition condition)
	{
		myPlayer = new Player(card, condition);
	}

	/// <summary>
	/// On success the reply carries the new energy drink count, achievement points and player
	/// condition. Field statistics are recalculated only while the card shows its field face.
	/// </summary>
	private void OnUseEnergyDrinkDone(bool success, object data)
	{
		if(success) {
			Dictionary<string, object> result = data as Dictionary<string, object>;
			Account.Instance.EnergyDrinks = Convert.ToInt32(result["energyDrinks"]);
			Account.Instance.Achievements = Convert.ToInt32(result["achievementPoints"]);
			int condition = Convert.ToInt32(result["conditionPlayer"]);
			SetCondition(condition);
			if(!IsPlayerCardActive) {
				FieldManager.Instance.CalculateStatistics(null, true);
			}
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data, null);
			// When the account has no drinks left, the empty-drinks popup is offered, but only
			// after the tutorial.
			if(Account.Instance.EnergyDrinks <= 0 && Account.Instance.IsTutorialFinished) {
				NoEnergyDrinksPopup.Instance.Show();
			}
			LineupManager.Instance.RefreshMenuAlerts();
			AudioManager.Instance.PlayDropEnergyDrink();
		} else {
			// On failure only a LogEventResponse is handled. Code ERR010 shows the empty-drinks
			// popup after the tutorial. A response with no inner error entry raises a generic
			// server error, and other codes are ignored.
			Dictionary<string, object> response = (Dictionary<string, object>)data;
			string type = (string)response["@class"];
			if(type.Equals(".LogEventResponse")) {
				Dictionary<string, object> error = (Dictionary<string, object>)response["error"];
				if(error.ContainsKey("error")) {
					string validationError = (string)error["error"];
					if(validationError.Equals("ERR010") && Account.Instance.IsTutorialFinished) {
						NoEnergyDrinksPopup.Instance.Show();
					}
				} else {
					ErrorHandler.Instance.ServerError(0, null, null, ErrorHandler.auth_type.none);
				}
			}
		}
	}

	/// <summary>
	/// Acts only while LineupManager holds a dragged card. If this card shows its field face,
	/// FieldManager places it and the slot's selection is cleared. If it shows its player face, it
	/// goes to the bench only when the dragged card also shows its player face; otherwise clearing
	/// CardDragged cancels the drag.
	/// </summary>
	private void LineUpOnDrop(PointerEventData eventData)
	{
		if(LineupManager.Instance.CardDragged != null) {
			if(!isPlayerCardActive) {
				if(LineupManager.Instance.CardDragged != null) {
					FieldManager.Instance.PutCardInField(this);
					myFieldSlot.DisableSelectionOnDrop();
					droppedInField = true;
				}
			} else {
				if(LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive) {
					CalledUpManager.Instance.PutCardInBench(this);
				} else {
					LineupManager.Instance.CardDragged = null;
				}
			}
			FieldManager.Instance.DraggedFromBench = false;
			myCGroup.alpha = 1.0f;
		}
	}



	# endregion
}

/*
 * Singleton that owns the field's 26 slots and the lineup cards placed in them. Slot index 0 is
 * the goalkeeper, 1–5 are defenders, 6–20 are midfielders in three lines of five, and 21–25 are
 * strikers. Server data enters through SetFieldPlayers, and drag-and-drop enters through
 * PutCardInFieldSlot and PutCardInField. After each change the code rebuilds the ordered card
 * array, recomputes the team statistics and updates the formation label. The ordered array drives
 * the player popup navigation, and GetFieldPlayers serialises the slot indices back out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FieldManager : MonoBehaviour 
{
    /// <summary>
    /// Set by the first Awake. Any later FieldManager destroys its own game object.
    /// </summary>
    private static FieldManager instance = null;
    public const int NUM_LINES = 6;
    public const int PLAYERS_PER_LINE = 5;
    
    private const int NUM_GPK = 1;
    private const int NUM_DEF = NUM_LINES - 1;
    /// <summary>
    /// 15 midfield slots, which the statistics code splits into three lines of five.
    /// </summary>
    private const int NUM_MDF = 3 * (NUM_LINES - 1);
    private const int NUM_STR = NUM_LINES - 1;

    private const int MAX_TEAM_CONDITION = 100;

    // Scale up/down effect
    private bool scaleFaded;

    // Field slot list
    private List<FieldSlotBehaviour> fieldSlots;

    // Field line up card list
    private List<LineUpCard> fieldCards;

    // Arranged field line up card list (Null if empty)
    // ORDER: GKP->DEF->MDF->STR
    private LineUpCard[] arrangedFieldCards;
    
    // Selection
    private Transform selection;
    /// <summary>
    /// Its color signals whether the dragged card's position matches the hovered slot.
    /// </summary>
    private CanvasRenderer selectionRenderer;

    // Field background
    private GameObject fieldBackground;

    // Selection in ShowPlayerPopup
    private int playerToDisplayIndex;

    // Scale effect
    public float scaleTime = 0.5f;
    public float initScaleTime = 0.25f;
    public float changeScaleTime = 0.25f;
    /// <summary>
    /// Shared tween options, filled in Init and then reused by the whole-field and background scale
    /// effects.
    /// </summary>
    private Hashtable scaleOps;

    #region MONOBEHAVIOUR_METHODS

	void Awake ()
    {
        if (instance == null)
        {
            instance = this;
            fieldSlots = new List<FieldSlotBehaviour>(GetComponentsInChildren<FieldSlotBehaviour>());
            fieldCards = new List<LineUpCard>(GetComponentsInChildren<LineUpCard>());
            // Sized for eleven players. ArrangeFieldList fills it from the front and nulls the
            // rest.
            arrangedFieldCards = new LineUpCard[11];
            fieldBackground = transform.FindChild("Background").gameObject;
            selection = this.transform.FindChild("Selection");
            selectionRenderer = selection.GetComponent<CanvasRenderer>();
            scaleOps = new Hashtable();
        }
        else
        {
            Destroy(this.gameObject);
        }
	}

    void Start()
    {
        Init();
        // The selection marker starts hidden. ActiveSelection shows it while a card hovers a slot.
        selection.gameObject.SetActive(false);
    }
    #endregion

    #region SINGLETON_GETTERS

    public static FieldManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    #region PROPERTIES

    public bool DraggedFromBench { get; set; }

    public bool IsGPKPositionCovered
    {
        get
        {
            // A slot counts as occupied when its transform has a child. Here that is slot 0, the
            // goalkeeper slot.
            return (fieldSlots[0].transform.childCount > 0);
        }
    }

    public int PlayerToDisplayIndex
    {
        get { return playerToDisplayIndex; }
        set { playerToDisplayIndex = value; }
    }
    #endregion

    public void PutCardInFieldSlot(LineUpCard card, FieldSlotBehaviour slot, bool isFirstTime = false)
    {
        // Reparenting into the slot is what later counts as occupying it, because every other
        // method tests childCount.
        card.transform.SetParent(slot.transform);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.MyFieldSlot = slot;
        UpdateLineUpLabel();
        slot.UpdateWarning();
        // Initial placement and drops coming from the bench skip the rearrange, statistics and
        // switch flag.
        if (!DraggedFromBench && !isFirstTime)
        {
            ArrangeFieldList();
            CalculateStatistics();
            LineupManager.Instance.PlayerSwitchMade = true;
        }
    }

    /// <summary>
    /// Swaps players between the card dropped on (fieldCard) and the card being dragged. The card
    /// objects stay where they are, and only their MyPlayer values and displays are exchanged.
    /// </summary>
    public void PutCardInField(LineUpCard fieldCard)
    {
        LineUpCard auxCardUp = fieldCard;
        LineUpCard auxCardDown = LineupManager.Instance.CDraggedBehaviour;

        Player auxPlayer = auxCardDown.MyPlayer;
        auxCardDown.MyPlayer = auxCardUp.MyPlayer;
        auxCardUp.MyPlayer = auxPlayer;

        auxCardDown.ShowCards();
        auxCardUp.ShowCards();

        this.DisableSelection();
        LineupManager.Instance.CardDragged = null;
        // The receiving card scales up from zero as a replace effect.
        auxCardUp.transform.localScale = Vector3.zero;
        iTween.ScaleTo(auxCardUp.transform.gameObject, Vector3.one, Instance.scaleTime);

        if(auxCardUp.MyFieldSlot != null)
            auxCardUp.MyFieldSlot.UpdateWarning();

        if(auxCardDown.MyFieldSlot != null)
            auxCardDown.MyFieldSlot.UpdateWarning();

        AudioManager.Instance.PlayPlayerChange();

        // Passes the dragged card so CalculateStatistics can count it if it is not yet back under
        // its slot.
        CalculateStatistics(auxCardDown);
        ArrangeFieldList();
        LineupManager.Instance.PlayerSwitchMade = true;
    }

    public void FadeScaleAllField(bool fadeIn)
    {
        // fadeIn true scales to one; false scales to zero. The duration and ease come from the
        // options set in Init.
        Vector3 v = (fadeIn) ? Vector3.one : Vector3.zero;
        scaleOps["scale"] = v;
        iTween.ScaleTo(this.gameObject, scaleOps);
    }

    public void FadeScaleField(bool fadeIn)
    {
        Vector3 v = (fadeIn) ? Vector3.one : Vector3.zero;
        scaleOps["scale"] = v;
        iTween.ScaleTo(fieldBackground, scaleOps);
    }

    public void InitFadeScaleFieldCards()
    {
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            fieldSlots[i].ScaleFieldInitEffect(Vector3.one, initScaleTime);
        }
    }

    public void FadeScaleFieldCards()
    {
        // Scale up/down effect
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            // scaleFaded starts false, so the first call shrinks every slot and the next call
            // grows them back.
            Vector3 v = (scaleFaded) ? Vector3.one : Vector3.zero;
            fieldSlots[i].ScaleFieldInitEffect(v, scaleTime);
        }
        scaleFaded = !scaleFaded;
    }

    public void ActiveSelection(Vector3 position, AbstractCard.Position_t fieldPos)
    {
        selection.transform.position = position;
        // Green when the dragged card's own position equals the hovered slot's position, red
        // otherwise.
        bool same = (LineupManager.Instance.CDraggedBehaviour.GetFieldPosition() == fieldPos);
        selectionRenderer.SetColor((same) ? Color.green : Color.red);
        selection.gameObject.SetActive(true);
    }

    public void DisableSelection()
    {
        selection.gameObject.SetActive(false);
    }

    public void SetFieldPlayers(Dictionary<string, object>[] field)
    {
        // The input must have exactly one entry per field card. Anything else is reported as a
        // server error and nothing is placed.
        if (field.Length == fieldCards.Count)
        {
            // First set GKP, DEF, MDF, STR or BENCH
            for (int i = 0; i < fieldSlots.Count; i++)
            {
                // Assigns each slot its position and SlotId from its index before any card is
                // placed.
                SetSlotFieldPos(fieldSlots[i], i);
            }

            // Now, asign the cards in the field slots
            bool errorInLoop = false;
            for (int i = 0; i < field.Length; i++)
            {
                Dictionary<string, object> mPlayedCard = field[i];
                // "situation" is the slot index for this entry. Card i goes into slot k. For
                // example, situation 7 puts card i into the second midfield slot.
                int k = Convert.ToInt32(field[i]["situation"]);
                // 25 is the last valid slot index. A larger value skips that card and flags an
                // error, but the other cards are still placed.
                if (k <= 25)
                {
                    LineUpCard card = fieldCards[i];
                    FieldSlotBehaviour slot = fieldSlots[k];
                    slot.AsignedCard = card;
                    slot.AsignedCard.IsPlayerCardActive = false;
                    card.SetPlayerInfo(mPlayedCard);
                    // isFirstTime suppresses the per-card rearrange, so statistics and arrangement
                    // run once after the loop.
                    PutCardInFieldSlot(card, slot, true);
                }
                else
                {
                    errorInLoop = true;
                }
            }
            if (errorInLoop)
            {
                ErrorHandler.Instance.ServerError(2, null, null, ErrorHandler.auth_type.none);
            }
            else
            {
                CalculateStatistics(null, false);
                ArrangeFieldList();
            }
        }
        else
        {
            ErrorHandler.Instance.ServerError(2, null, null, ErrorHandler.auth_type.none);
        }
    }

    public Dictionary<string, object>[] GetFieldPlayers()
    {
        List<Dictionary<string, object>> field = new List<Dictionary<string, object>>();
        int j = 0;
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            // Only occupied slots are written, each with its slot index as "situation", the same
            // key that SetFieldPlayers reads.
            if (fieldSlots[i].transform.childCount > 0)
            {
                Dictionary<string, object> mPlayedCard = new Dictionary<string, object>();
                mPlayedCard["idTradingCard"] = fieldSlots[i].AsignedCard.GetIdTradingCard();
                mPlayedCard["situation"] = i;
                field.Add(mPlayedCard);
                j++;
            }
        }
        return field.ToArray();
    }

    public List<Player> GetFieldPlayersIds()
    {
        List<Player> field = new List<Player>();
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            if (fieldSlots[i].transform.childCount > 0)
            {
                var p = fieldSlots[i].AsignedCard.MyPlayer;
                // Writes the slot index onto the Player's condition as a side effect before
                // collecting it.
                p.Condition.Situation = i;
                field.Add(p);
            }
        }
        return field;
    }

    public void CalculateStatistics(LineUpCard draggedCard = null, bool showParticles = true)
    {
        // One bucket per line: 0 goalkeeper, 1 defence, 2–4 the three midfield lines, 5 strikers.
        int[] atkArray = new int[NUM_LINES];
        int[] defArray = new int[NUM_LINES];
        int accCondition = 0;
        int conditionCounter = 0;
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            LineUpCard card = fieldSlots[i].AsignedCard;
            if (fieldSlots[i].transform.childCount > 0)
            {
                if (i < 1)
                {
                    atkArray[0] += card.UpdatedAttackValue;
                    defArray[0] += card.UpdatedDefenseValue;
                }
                else if (i < 1 + NUM_DEF)
                {
                    atkArray[1] += card.UpdatedAttackValue;
                    defArray[1] += card.UpdatedDefenseValue;
                }
                else if (i < 1 + NUM_DEF + NUM_MDF)
                {
                    int auxCounter = 1 + NUM_DEF;
                    // The three midfield lines of five. For example, i 6–10 goes to bucket 2,
                    // 11–15 to bucket 3, and 16–20 to bucket 4.
                    if (i < auxCounter + 5)
                    {
                        atkArray[2] += card.UpdatedAttackValue;
                        defArray[2] += card.UpdatedDefenseValue;
                    }
                    else if (i < auxCounter + 10)
                    {
                        atkArray[3] += card.UpdatedAttackValue;
                        defArray[3] += card.UpdatedDefenseValue;
                    }
                    else
                    {
                        atkArray[4] += card.UpdatedAttackValue;
                        defArray[4] += card.UpdatedDefenseValue;
                    }
                }
                else
                {
                    atkArray[5] += card.UpdatedAttackValue;
                    defArray[5] += card.UpdatedDefenseValue;
                }

                accCondition += card.MyPlayer.Condition.ConditionValue;
                conditionCounter++;
            }
        }
        // The dragged card is counted only while fewer than 11 cards were found in slots and it is
        // not already sitting in its own field slot.
        if (draggedCard != null && conditionCounter < 11 && draggedCard.MyFieldSlot != null && draggedCard.transform.parent != draggedCard.MyFieldSlot.transform)
        {
            int i = draggedCard.MyFieldSlot.SlotId;
            if (i < 1)
            {
                atkArray[0] += draggedCard.UpdatedAttackValue;
                defArray[0] += draggedCard.UpdatedDefenseValue;
            }
            else if (i < 1 + NUM_DEF)
            {
                atkArray[1] += draggedCard.UpdatedAttackValue;
                defArray[1] += draggedCard.UpdatedDefenseValue;
            }
            else if (i < 1 + NUM_DEF + NUM_MDF)
            {
                int auxCounter = 1 + NUM_DEF;
                if (i < auxCounter + 5)
                {
                    atkArray[2] += draggedCard.UpdatedAttackValue;
                    defArray[2] += draggedCard.UpdatedDefenseValue;
                }
                else if (i < auxCounter + 10)
                {
                    atkArray[3] += draggedCard.UpdatedAttackValue;
                    defArray[3] += draggedCard.UpdatedDefenseValue;
                }
                else
                {
                    atkArray[4] += draggedCard.UpdatedAttackValue;
                    defArray[4] += draggedCard.UpdatedDefenseValue;
                }
            }
            else
            {
                atkArray[5] += draggedCard.UpdatedAttackValue;
                defArray[5] += draggedCard.UpdatedDefenseValue;
            }

            accCondition += draggedCard.MyPlayer.Condition.ConditionValue;
        }

        // Weighted sums per role. For example, with defense buckets [10,40,20,20,0,8]: 10 + 40 +
        // 20×0.5 + (20+0+8)×0.25 = 67.
        float defValue = defArray[0] + defArray[1] + (defArray[2] * 0.5f) + ((defArray[3] + defArray[4] + defArray[5]) * 0.25f);
        int roundedDef = Mathf.RoundToInt(defValue);
        float mdfValue = (atkArray[3] + atkArray[2] * 0.5f + atkArray[4] * 0.5f) + ((atkArray[0] + atkArray[1] + atkArray[5]) * 0.25f);
        int roundedMdf = Mathf.RoundToInt(mdfValue);
        float atkValue = (atkArray[5] + atkArray[4] * 0.5f) + ((atkArray[3] + atkArray[2] + atkArray[1]) * 0.25f);
        int roundedAtk = Mathf.RoundToInt(atkValue);
        // Integer division by a fixed 11, whatever the number of players found. For example, ten
        // players at 90 give 900 / 11 = 81. The RoundToInt below receives a value that is already
        // whole.
        int meanCondition = accCondition / 11;
        int roundedMeanCondition = Mathf.RoundToInt(meanCondition);

        // Stores the four values on the account state, then pushes them to the lineup display,
        // optionally with particles.
        Account.Instance.State.SetStateInfo(roundedDef, roundedMdf, roundedAtk, roundedMeanCondition);

        LineupManager.Instance.SetStatisticsValues(Account.Instance.State, Account.Instance.StateTrainings, showParticles);
    }

    public void SetPlayerToDisplay(LineUpCard lineupCard)
    {
        // Becomes -1 when the card is not in the arranged array.
        playerToDisplayIndex = GetArrangedCardIndex(lineupCard);
    }

    public void ShowFieldPlayerPopup()
    {
        // The two flags tell the popup whether this is the first player and whether it is the
        // last.
        PlayerPopupBehaviour.Instance.Show(arrangedFieldCards[playerToDisplayIndex], (playerToDisplayIndex == 0), IsLastArranged(playerToDisplayIndex));
    }

    public void ShowNextPlayer()
    {
        if(playerToDisplayIndex != -1)
        {
            int aux = playerToDisplayIndex + 1;
            // Goes up to the last player placed; entries after it are empty.
            if (aux < arrangedFieldCards.Length && arrangedFieldCards[aux] != null)
            {
                playerToDisplayIndex++;
                PlayerPopupBehaviour.Instance.Show(arrangedFieldCards[playerToDisplayIndex], false, IsLastArranged(aux));
            }
        }
    }

    public void ShowPreviousPlayer()
    {
        if(playerToDisplayIndex != -1)
        {
            int aux = playerToDisplayIndex - 1;
            if (aux >= 0)
            {
                playerToDisplayIndex--;
                // The last flag is always false when moving back, because a later player exists.
                PlayerPopupBehaviour.Instance.Show(arrangedFieldCards[playerToDisplayIndex], (aux == 0), false);
            }
        }
    }

    private void Init()
    {
        // Must run before the Fade* methods, which only overwrite "scale" and rely on the time and
        // ease added here.
        scaleOps.Add("scale", Vector3.zero);
        scaleOps.Add("time", scaleTime);
        scaleOps.Add("easetype", iTween.EaseType.linear);

        for (int i = 0; i < fieldSlots.Count; i++)
        {
            // Slots start invisible until InitFadeScaleFieldCards or FadeScaleFieldCards scales
            // them up.
            fieldSlots[i].transform.localScale = Vector3.zero;
        }

        UpdateLineUpLabel();
    }

    private bool IsLastArranged(int index)
    {
        // Last if the next index runs off the array or holds null. For example, with 11 players,
        // index 10 is last.
        return (index + 1 >= arrangedFieldCards.Length) || (arrangedFieldCards[index + 1] == null);
    }

    private int GetArrangedCardIndex(LineUpCard card)
    {
        int auxIndex = 0;
        int i = 0;
        bool found = false;
        while(i < arrangedFieldCards.Length && !found)
        {
            if(card == arrangedFieldCards[i])
            {
                auxIndex = i;
                found = true;
            }
            i++;
        }
        if (!found)
        {
            auxIndex = -1;
        }
        return auxIndex;
    }

    // Arranges the field players in the array arrangedFieldCards in order GKP->DEF->MDF->STR
    private void ArrangeFieldList()
    {
        // Entries at and beyond j are cleared, so the array keeps no cards from a previous
        // arrangement when fewer players are placed.
        int j = 0;
        // Slot order gives the GKP->DEF->MDF->STR order, because slot indices are grouped by role.
        for (int i = 0; i < fieldSlots.Count; i++)
        {
            if (fieldSlots[i].transform.childCount > 0)
            {
                arrangedFieldCards[j] = fieldSlots[i].AsignedCard;
                j++;
            }
        }
        for (int k = j; k < arrangedFieldCards.Length; k++)
        {
            arrangedFieldCards[k] = null;
        }
    }

    private void SetSlotFieldPos(FieldSlotBehaviour slot, int i)
    {
        // Same boundaries as the statistics buckets: 0 GKP, 1–5 DEF, 6–20 MDF, 21 and above STR.
        if (i < 1)
        {
            slot.SlotPosition = AbstractCard.Position_t.GKP;
        }
        else if (i <= NUM_DEF)
        {
            slot.SlotPosition = AbstractCard.Position_t.DEF;
        }
        else if (i <= NUM_DEF + NUM_MDF)
        {
            slot.SlotPosition = AbstractCard.Position_t.MDF;
        }
        else
        {
            slot.SlotPosition = AbstractCard.Position_t.STR;
        }
        slot.SlotId = i;
    }

    private void UpdateLineUpLabel()
    {
        int def, mdf, str;
        def = mdf = str = 0;
        // Starts at 1, so the goalkeeper is left out of the label. The three midfield ranges all
        // add to one count. For example, 4 defenders, 4 midfielders and 2 strikers give "4-4-2".
        for (int i = 1; i < fieldSlots.Count; i++)
        {
            if (fieldSlots[i].transform.childCount > 0)
            {
                if (i <= NUM_DEF)
                {
                    def++;
                }
                else if (i < NUM_DEF + 6)
                {
                    mdf++;
                }
                else if (i < NUM_DEF + 11)
                {
                    mdf++;
                }
                else if (i < NUM_DEF + 16)
                {
                    mdf++;
                }
                else
                {
                    str++;
                }
            }
        }
        string formation = def.ToString() + "-" + mdf.ToString() + "-" + str;
        LineupManager.Instance.LineUpNumTotal.text = formation;
        // The same string is shown in the lineup UI and stored on the account.
        Account.Instance.Formation = formation;
    }
}

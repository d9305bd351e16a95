/*
 * Drives a team window that shows one of three benches (lineup of 11, substitutes of 6, not
 * summoned of 8) in a shared grid of slots. Init must run first to create the collections and
 * collect the slots; SetTeamPlayers then turns server records into per-bench lists, sorts each one
 * by Condition.Situation, gives each player a slot index and draws the current bench. The drag,
 * put and swap methods edit currentlyDisplayedList, which DrawPlayers binds to the same list
 * object stored in teamPlayers for the current bench. They also record in cardsOutTCIds the
 * trading-card ids of players who leave the team. Switching tabs saves the displayed list,
 * rebuilds the slot grid and redraws, and CreateInfoToSet flattens all three benches into a
 * payload, or returns null when the counts are wrong.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.EventSystems;

public class SignedUpLinedUpManager : MonoBehaviour
{
    /// <summary>
    /// The integer values 0, 1 and 2 are compared with button ids, used as indexes into
    /// emptySlotsLabels and sent as "teamSituation", so the order of the members matters.
    /// </summary>
    public enum bench_t
    {
        /// <summary>
        /// Holds exactly 11 players in a complete team.
        /// </summary>
        LINEUP,
        /// <summary>
        /// Holds exactly 6 players in a complete team.
        /// </summary>
        SUBSTITUTES,
        /// <summary>
        /// Holds exactly 8 players in a complete team.
        /// </summary>
        NOT_SUMMONED,
    };

    /// <summary>
    /// Pairs a player with the index of its slot in slotList; SetTeamPlayers creates entries with
    /// -1 and then overwrites it with the rank after sorting.
    /// </summary>
    private class PlayerSignedUp
    {
        public Player player;
        public int slotPosition;

        public PlayerSignedUp(Player player, int slotPosition)
        {
            this.player = player;
            this.slotPosition = slotPosition;
        }
    }

    #region Attributes
    [SerializeField]
    private Transform benchsButtonHolder;
    //init bench for set-up purpose
    [SerializeField]
    private bench_t initBench;

    [SerializeField]
    private Text windowTitle;

    [SerializeField]
    private GameObject[] lineupExtraColumns;
    [SerializeField]
    private GameObject[] notSummonedExtraColumns;

    /// <summary>
    /// In CreateInfoToSet, once the lineup has been cleared, entry j of this list becomes the
    /// "situation" of the j-th lineup player in slot order.
    /// </summary>
    [SerializeField]
    private List<int> clearLineUpPositions; //idx the position the slot has in the ui linear grid 

    [SerializeField]
    private Text[] emptySlotsLabels;

    [SerializeField]
    private GameObject iconField, iconBench, iconNotSummoned;

    
    /// <summary>
    /// Rebuilt by SetBenchGrid from the active slots only, so its length depends on which extra
    /// columns are shown.
    /// </summary>
    List<WindowSlotBehaviour> slotList;

    /// <summary>
    /// Keyed by bench; the list for the current bench is the same object as currentlyDisplayedList
    /// after DrawPlayers.
    /// </summary>
    Dictionary<bench_t, List<PlayerSignedUp>> teamPlayers;
    bench_t currentBench;
    GameObject currentBenchButton;
    List<PlayerSignedUp> currentlyDisplayedList;

    /// <summary>
    /// A trading-card id is added when its player leaves the displayed team and removed again when
    /// that player is put back, so each id appears at most once.
    /// </summary>
    List<string> cardsOutTCIds; //store the IDs of players use in cupcake (no longer available)


    #endregion
    /// <summary>
    /// Set only when Clear is pressed on the lineup tab, and nothing in this class sets it back to
    /// false.
    /// </summary>
    bool clearedLineUp;

    //keep the list of positions given by the server so that
    //if we tap clear, we still have them
    List<int> initLineUpPositions;

    /// <summary>
    /// Receives the dust total, which is zero or negative, and the players removed by Clear.
    /// </summary>
    public Action<int, List<Player>> OnClearButton;
    #region Auxiliary methods

    public List<WindowSlotBehaviour> SlotList
    {
        get
        {
            return slotList;
        }
    }

    public List<string> CardsOutTCIds
    {
        get
        {
            return cardsOutTCIds;
        }
    }

    //initialize references to inner logic components and
    //set the general layout for this lined up window
    public void Init()
    {
        //SetLineup constuctor
        teamPlayers = new Dictionary<bench_t, List<PlayerSignedUp>>();
        // Init must run before any other method, because every other method uses these
        // collections.
        slotList = new List<WindowSlotBehaviour>();
        currentlyDisplayedList = new List<PlayerSignedUp>();
        cardsOutTCIds = new List<string>();
        initLineUpPositions = new List<int>();

        #region Set-up of the initial bench

        // The same icon and title update runs again in OnBenchButtonClick whenever the tab
        // changes.
        currentBench = initBench;
        iconField.SetActive(currentBench == bench_t.LINEUP);
        iconBench.SetActive(currentBench == bench_t.SUBSTITUTES);
        iconNotSummoned.SetActive(currentBench == bench_t.NOT_SUMMONED);
        // The localization key is the lower-case enum name, for example "substitutes", and the
        // text is returned in upper case.
        string currentBenchName = Localization.Instance.Get(currentBench.ToString().ToLower(), Localization.StringModifier.TO_UPPER);
        windowTitle.text = " - " + currentBenchName;
        // Hides the tab button of the starting bench, which marks it as the selected tab.
        SetFilters();
        #endregion

        WindowSlotBehaviour[] slots = GetComponentsInChildren<WindowSlotBehaviour>();

        WindowSlotBehaviour slot;

        // Every empty-slot counter starts hidden; SetEmptySlotsNumber shows one again when its
        // bench is left with free slots.
        for (int i = 0; i < emptySlotsLabels.Length; i++)
        {
            emptySlotsLabels[i].transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < slots.Length; i++)
        {
            slot = slots[i];
            // Tags each slot with the LINEDUP window type; SetBenchGrid does not repeat this call
            // when it rebuilds the list.
            slot.SetPlayerWindowType(SignedUpManager.window_t.LINEDUP);
            slotList.Add(slot);
        }
    }

    //Process the data received from the server to build a list with the 
    //players in the team to show
    public void SetTeamPlayers(Dictionary<string, object>[] fieldPlayersRaw, Dictionary<string, object>[] benchPlayersRaw,
        Dictionary<string, object>[] nSummonedPlayersRaw)
    {
        // The three arrays must hold exactly 11, 6 and 8 records; otherwise server error 2 is
        // raised and nothing is stored or drawn.
        if (fieldPlayersRaw.Length != 11 || benchPlayersRaw.Length != 6 || nSummonedPlayersRaw.Length != 8)
        {
            ErrorHandler.Instance.ServerError(2);
        }
        else
        {
            List<PlayerSignedUp> fieldPlayers = new List<PlayerSignedUp>();
            List<PlayerSignedUp> benchPlayers = new List<PlayerSignedUp>();
            List<PlayerSignedUp> nSummonedPlayers = new List<PlayerSignedUp>();

            Dictionary<string, object> fieldPlayerRaw;

            // Each record supplies "idCard" and "level" for the card lookup, and the whole record
            // is passed to Condition.
            for (int i = 0; i < fieldPlayersRaw.Length; i++)
            {
                fieldPlayerRaw = fieldPlayersRaw[i];
                string playerCardId = (string)fieldPlayerRaw["idCard"];
                int initCharges = Convert.ToInt32(fieldPlayerRaw["level"]);
                PlayerCard playerCard = CacheBehaviour.Instance.GetPlayerCard(playerCardId, initCharges);
                Condition playerCond = new Condition(fieldPlayerRaw);
                Player playerInit = new Player(playerCard, playerCond);
                PlayerSignedUp playerSignedUp = new PlayerSignedUp(playerInit, -1);
                fieldPlayers.Add(playerSignedUp);
            }

            for (int i = 0; i < benchPlayersRaw.Length; i++)
            {
                fieldPlayerRaw = benchPlayersRaw[i];
                string playerCardId = (string)fieldPlayerRaw["idCard"];
                int initCharges = Convert.ToInt32(fieldPlayerRaw["level"]);
                PlayerCard playerCard = CacheBehaviour.Instance.GetPlayerCard(playerCardId, initCharges);
                Condition playerCond = new Condition(fieldPlayerRaw);
                Player playerInit = new Player(playerCard, playerCond);
                PlayerSignedUp playerSignedUp = new PlayerSignedUp(playerInit, -1);
                benchPlayers.Add(playerSignedUp);
            }

            for (int i = 0; i < nSummonedPlayersRaw.Length; i++)
            {
                fieldPlayerRaw = nSummonedPlayersRaw[i];
                string playerCardId = (string)fieldPlayerRaw["idCard"];
                int initCharges = Convert.ToInt32(fieldPlayerRaw["level"]);
                PlayerCard playerCard = CacheBehaviour.Instance.GetPlayerCard(playerCardId, initCharges);
                Condition playerCond = new Condition(fieldPlayerRaw);
                Player playerInit = new Player(playerCard, playerCond);
                PlayerSignedUp playerSignedUp = new PlayerSignedUp(playerInit, -1);
                nSummonedPlayers.Add(playerSignedUp);
            }

            // OrderBy is a stable sort, so ties keep the server order; for example, Situation
            // values 4, 1 and 7 come out as 1, 4 and 7 and get slots 0, 1 and 2 below.
            List<PlayerSignedUp> orderedFieldPlayers = fieldPlayers.OrderBy(element => element.player.Condition.Situation).ToList();
            List<PlayerSignedUp> orderedBenchPlayers = benchPlayers.OrderBy(element => element.player.Condition.Situation).ToList();
            List<PlayerSignedUp> orderedNSummonedPlayers = nSummonedPlayers.OrderBy(element => element.player.Condition.Situation).ToList();

            for (int i = 0; i < orderedFieldPlayers.Count; i++)
            {
                orderedFieldPlayers[i].slotPosition = i;
            }
            for (int i = 0; i < orderedBenchPlayers.Count; i++)
            {
                orderedBenchPlayers[i].slotPosition = i;
            }
            for (int i = 0; i < orderedNSummonedPlayers.Count; i++)
            {
                orderedNSummonedPlayers[i].slotPosition = i;
            }

            // These keys are overwritten, never merged, so each call replaces any earlier team.
            teamPlayers[bench_t.LINEUP] = orderedFieldPlayers;
            teamPlayers[bench_t.SUBSTITUTES] = orderedBenchPlayers;
            teamPlayers[bench_t.NOT_SUMMONED] = orderedNSummonedPlayers;

            // Keeps the sorted lineup Situation values so that CreateInfoToSet can send them back
            // when the lineup has not been cleared.
            for (int i = 0; i < orderedFieldPlayers.Count; i++)
            {
                initLineUpPositions.Add(orderedFieldPlayers[i].player.Condition.Situation);
            }

            DrawPlayers();
        }

    }


    //update data displayed when we switch between lineup, subs and NS
    public void OnBenchButtonClick(BaseEventData data)
    {
        // ButtonId is compared with the enum value; clicking the tab that is already shown does
        // nothing.
        IdentifiableButtonBehaviour button = data.selectedObject.GetComponent<IdentifiableButtonBehaviour>();
        if (button.ButtonId != (int)currentBench)
        {
            // Runs while currentBench still names the bench being left, so the counter shows how
            // many slots are free in that bench.
            SetEmptySlotsNumber();
            #region Button Layout
            //change tab in the window UI
            currentBenchButton.SetActive(true);
            // The previous tab button is shown again and the clicked one is hidden, so only the
            // selected tab's button is hidden at any time.
            currentBenchButton = button.gameObject;
            currentBenchButton.SetActive(false);

            //build a list of the lined up players from the currently displayed list
            teamPlayers[currentBench] = currentlyDisplayedList;

            //display the bench we have selected
            currentBench = (bench_t)button.ButtonId;


            //change title with the name of that bench
            string currentBenchName = Localization.Instance.Get(currentBench.ToString().ToLower(), Localization.StringModifier.TO_UPPER);

            #endregion
            // Hides the empty-slot counter of the bench being opened, since its grid now shows the
            // free slots directly.
            emptySlotsLabels[(int)currentBench].transform.parent.gameObject.SetActive(false);
            windowTitle.text = " - " + currentBenchName;
            // Must run before DrawPlayers, because slotPosition values index the slotList that
            // this call rebuilds.
            SetBenchGrid(currentBench);

            iconField.SetActive(currentBench == bench_t.LINEUP);
            iconBench.SetActive(currentBench == bench_t.SUBSTITUTES);
            iconNotSummoned.SetActive(currentBench == bench_t.NOT_SUMMONED);

            #region Set Players in Slots

            //it updates the list of playerSignUps to reflect the modification

            DrawPlayers();

            #endregion
        }
    }

    /// <summary>
    /// Removes from the current bench every player who is neither injured nor sanctioned, keeps the
    /// others in their slots, and reports the result through OnClearButton.
    /// </summary>
    public void OnClearButtonClicked()
    {
        // Each removed player subtracts its card Quality; for example, qualities 3 and 5 give -8.
        int dustGenerated = 0;
        List<PlayerSignedUp> removedPlayers = new List<PlayerSignedUp>();
        List<WindowSlotBehaviour> usedSlots = new List<WindowSlotBehaviour>();
        foreach (PlayerSignedUp playerSigned in currentlyDisplayedList)
        {
            if (playerSigned.player.Condition.Injured == 0 &&
                playerSigned.player.Condition.NumSanctioned == 0)
            {
                dustGenerated -= playerSigned.player.Card.Quality;
                removedPlayers.Add(playerSigned);
                string tcId = playerSigned.player.Condition.IdTradingCard;
                if (!cardsOutTCIds.Contains(tcId))
                {
                    cardsOutTCIds.Add(tcId);
                }
            }
            else
            {
                // The slots of injured or sanctioned players are collected so that the clearing
                // loop below skips them.
                WindowSlotBehaviour leftSlot = FindPlayerSlot(playerSigned.player);
                usedSlots.Add(leftSlot);
            }
        }
        List<Player> removedPlayerInstances = new List<Player>();

        // Removal happens in a separate loop because removing items from a list while a foreach
        // runs over it throws an InvalidOperationException.
        for (int i = 0; i < removedPlayers.Count; i++)
        {
            if (currentlyDisplayedList.Contains(removedPlayers[i]))
            {
                currentlyDisplayedList.Remove(removedPlayers[i]);
                removedPlayerInstances.Add(removedPlayers[i].player);
            }
        }

        foreach (WindowSlotBehaviour slot in slotList)
        {
            if (!usedSlots.Contains(slot))
            {
                slot.ClearSlot();
            }
        }

        // Stores the trimmed list back for this bench, so the cleared state survives a tab switch.
        teamPlayers[currentBench] = currentlyDisplayedList;

        if (currentBench == bench_t.LINEUP)
        {
            clearedLineUp = true;
        }

        if (OnClearButton != null)
        {
            OnClearButton(dustGenerated, removedPlayerInstances);
        }
    }

    //updates the ui positions of elements in the team
    public void PutDraggedPlayerInTeam(Player playerToPut, WindowSlotBehaviour slot, bool moveInsideTeam = false)
    {
        // The target slot's index in the current grid becomes the stored slotPosition.
        int slotPosition = slotList.IndexOf(slot);
        PlayerSignedUp player = new PlayerSignedUp(playerToPut, slotPosition);
        Player playerLeftTeam = slot.StoredPlayer.PlayerInfo;

        // When moveInsideTeam is false, the player comes from outside the team and either fills an
        // empty slot or replaces the occupant.
        if (!moveInsideTeam)
        {
            if (slot.IsSlotEmpty())
            {
                player.slotPosition = slotPosition;
                currentlyDisplayedList.Add(player);
            }
            else
            {
                //update current list
                ReplaceInCurrentList(playerLeftTeam, playerToPut);
                // The replaced occupant keeps its list entry and slotPosition, because
                // ReplaceInCurrentList only swaps the player, and its trading card counts as out.
                string tcid = playerLeftTeam.Condition.IdTradingCard;
                if (!string.IsNullOrEmpty(tcid))
                {
                    if (!cardsOutTCIds.Contains(tcid))
                    {
                        cardsOutTCIds.Add(playerLeftTeam.Condition.IdTradingCard);
                    }
                }
            }
            // A card that returns to the team is no longer counted as out.
            if (cardsOutTCIds.Contains(playerToPut.Condition.IdTradingCard))
            {
                cardsOutTCIds.Remove(playerToPut.Condition.IdTradingCard);
            }
        }
        else
        {
            // An occupied target means both players stay, so the swap updates both slots and the
            // method returns early to skip the SetPlayerInfo call at the end.
            if (!slot.IsSlotEmpty())
            {
                //both players stay in the team, so they exchange slots
                SwapPlayerInBench(playerToPut, slot);
                return;
            }
            else
            {
                player.slotPosition = slotPosition;
                // Replaces the moved player's entry, matched by card, with one carrying the new
                // slot index.
                UpdateCurrentList(player);
            }
            //in this case, the playerToPut comes from a slot which
            //has to free
            WindowSlotBehaviour leftSlot = FindPlayerSlot(playerToPut);
            leftSlot.ClearSlot();

        }
        slot.SetPlayerInfo(playerToPut);
    }

    //updates the ui positions of elements in the team
    public void PutPlayerInTeam(Player playerToPut, Player playerToRemove)
    {
        // The slot is looked up before the list entry is replaced, while it still shows
        // playerToRemove.
        WindowSlotBehaviour slotToSwap = FindPlayerSlot(playerToRemove);
        ReplaceInCurrentList(playerToRemove, playerToPut);
        slotToSwap.SetPlayerInfo(playerToPut);

        //control the ids of the players leaving the team due to injuries/sanctions
        string tcid = playerToRemove.Condition.IdTradingCard;
        //control only the players that have a card already assigned
        if (!string.IsNullOrEmpty(tcid))
        {
            if (!cardsOutTCIds.Contains(tcid))
            {
                cardsOutTCIds.Add(playerToRemove.Condition.IdTradingCard);
            }
        }

        //control that we don't count the card from the player that comes back from inj/sanc situation
        if (cardsOutTCIds.Contains(playerToPut.Condition.IdTradingCard))
        {
            cardsOutTCIds.Remove(playerToPut.Condition.IdTradingCard);
        }
    }

    //update the player that is in the slot given the new data (and vice versa)
    public void SwapPlayerInBench(Player playerMoved, WindowSlotBehaviour playerOverwrittenSlot)
    {
        // If playerMoved is not shown in any slot, nothing changes.
        WindowSlotBehaviour slotMoved = FindPlayerSlot(playerMoved);
        if (slotMoved != null)
        {
            int playerMovedPosition = slotList.IndexOf(slotMoved);
            PlayerSignedUp playerLeftTeamPosition = new PlayerSignedUp(playerMoved, playerMovedPosition);

            Player playerLeftTeam = playerOverwrittenSlot.StoredPlayer.PlayerInfo;
            int playerDraggedPosition = slotList.IndexOf(playerOverwrittenSlot);
            PlayerSignedUp playerDraggedPosition2 = new PlayerSignedUp(playerLeftTeam, playerDraggedPosition);

            //ui grid positions swap
            int tempPosition = playerDraggedPosition2.slotPosition;
            playerDraggedPosition2.slotPosition = playerLeftTeamPosition.slotPosition;
            playerLeftTeamPosition.slotPosition = tempPosition;

            UpdateCurrentList(playerLeftTeamPosition);
            UpdateCurrentList(playerDraggedPosition2);

            //graphic update of the slot based on new position
            int slotPosition = slotList.IndexOf(playerOverwrittenSlot);
            slotList[slotPosition].SetPlayerInfo(playerMoved);
            //graphic update of the slot that doesn't need a position update
            slotMoved.SetPlayerInfo(playerLeftTeam);
        }
    }

    //check if we have all the players to update the lined up
    public bool TeamBenchsComplete()
    {
        // Reads the stored lists, which include edits to the current bench because that list
        // object is shared with currentlyDisplayedList.
        return teamPlayers[bench_t.LINEUP].Count == 11 &&
            teamPlayers[bench_t.SUBSTITUTES].Count == 6 &&
            teamPlayers[bench_t.NOT_SUMMONED].Count == 8;
    }

    //Builds a list with the identifier and the position of every player in the team
    public Dictionary<string, object> CreateInfoToSet()
    {
        Dictionary<string, object> teamPlayersToSend = new Dictionary<string, object>();

        // Walks the benches in enum order, 0 to 2, so the cast to bench_t below matches
        // "teamSituation".
        int num_bench_t = Enum.GetNames(typeof(bench_t)).Length;

        int num_starters = 0;
        int num_subs = 0;
        int num_ns = 0;

        for (int i = 0; i < num_bench_t; i++)
        {
            // Sorting by slotPosition makes j the player's rank in the grid order.
            List<PlayerSignedUp> teamList = teamPlayers[(bench_t)i].OrderBy(element => element.slotPosition).ToList();
            for (int j = 0; j < teamList.Count; j++)
            {
                Dictionary<string, object> playerInfo = new Dictionary<string, object>();

                Player teamPlayer = teamList[j].player;
                // The key is "p" plus the card id, so two players with the same card id would
                // share one entry while both are still counted below.
                string key = "p" + teamPlayer.Card.Id;

                // Before a clear, the lineup's j-th player gets the j-th Situation received from
                // the server; after a clear, it gets the j-th fixed position.
                List<int> determinedLinedUpPositions = (clearedLineUp ? //if we didn't clear the lined up, send the one received from LOGIN
                    clearLineUpPositions :                              //if we did, send CONSTANT positions
                    initLineUpPositions);                               //calculated at init
                bench_t benchType = (bench_t)i;
                playerInfo["teamSituation"] = i;
                // Substitutes and not-summoned players get their rank j as situation.
                playerInfo["situation"] = (benchType == bench_t.LINEUP ? determinedLinedUpPositions[j] : j);
                // An empty or missing trading-card id is sent as null.
                playerInfo["_id"] = string.IsNullOrEmpty(teamPlayer.Condition.IdTradingCard) ? null : teamPlayer.Condition.IdTradingCard;
                teamPlayersToSend[key] = playerInfo;

                if (benchType == bench_t.LINEUP)
                {
                    num_starters++;
                }
                else if (benchType == bench_t.SUBSTITUTES)
                {
                    num_subs++;
                }
                else if (benchType == bench_t.NOT_SUMMONED)
                {
                    num_ns++;
                }
            }
        }

        //if not complete send blank array to server
        if(num_starters != 11 || num_subs != 6 || num_ns != 8)
        {
            teamPlayersToSend = null;
        }
        return teamPlayersToSend;
    }
    #endregion

    #region Auxiliary private methods


    //updating the lineup buttons based on that selected in the user interface
    void SetFilters()
    {
        // Hides the first button under benchsButtonHolder whose id equals initBench; if none
        // matches, currentBenchButton stays null.
        bool found = false;
        int i = 0;
        IdentifiableButtonBehaviour[] buttons = benchsButtonHolder.GetComponentsInChildren<IdentifiableButtonBehaviour>();

        while (!found && i < buttons.Length)
        {
            if (buttons[i].ButtonId == (int)initBench)
            {
                found = true;
                currentBenchButton = buttons[i].gameObject;
                currentBenchButton.SetActive(false);
            }
            i++;
        }
    }

    //set the amount of columns in the grid based on the amount of slots necessary in the current bench
    void SetBenchGrid(bench_t benchType)
    {
        // The lineup shows both sets of extra columns, the not-summoned bench shows only its own,
        // and the substitutes bench shows neither.
        if (benchType == bench_t.LINEUP)
        {
            for (int i = 0; i < lineupExtraColumns.Length; i++)
            {
                lineupExtraColumns[i].SetActive(true);
            }
            for (int i = 0; i < notSummonedExtraColumns.Length; i++)
            {
                notSummonedExtraColumns[i].SetActive(true);
            }
        }
        else if (benchType == bench_t.NOT_SUMMONED)
        {
            for (int i = 0; i < lineupExtraColumns.Length; i++)
            {
                lineupExtraColumns[i].SetActive(false);
            }
            for (int i = 0; i < notSummonedExtraColumns.Length; i++)
            {
                notSummonedExtraColumns[i].SetActive(true);
            }
        }
        else if (benchType == bench_t.SUBSTITUTES)
        {
            for (int i = 0; i < lineupExtraColumns.Length; i++)
            {
                lineupExtraColumns[i].SetActive(false);
            }
            for (int i = 0; i < notSummonedExtraColumns.Length; i++)
            {
                notSummonedExtraColumns[i].SetActive(false);
            }
        }

        // GetComponentsInChildren skips inactive objects by default, so slots inside hidden
        // columns are left out of the new list.
        WindowSlotBehaviour[] slots = GetComponentsInChildren<WindowSlotBehaviour>();

        slotList = new List<WindowSlotBehaviour>();
        for (int i = 0; i < slots.Length; i++)
        {
            slotList.Add(slots[i]);
        }
    }

    //Actualize players in the ui based on player position in both ui and server and ensure data consistency
    void DrawPlayers()
    {
        // Binds the displayed list to the stored one, so later edits change
        // teamPlayers[currentBench] directly.
        currentlyDisplayedList = teamPlayers[currentBench];
        // Draws only when every player can have a slot; otherwise it logs an error and leaves the
        // grid unchanged.
        if (currentlyDisplayedList.Count <= slotList.Count)
        {
            for (int i = 0; i < slotList.Count; i++)
            {
                slotList[i].ClearSlot();
            }
            for (int i = 0; i < currentlyDisplayedList.Count; i++)
            {
                PlayerSignedUp playerSigned = currentlyDisplayedList[i];
                // slotPosition indexes slotList directly; for example, slotPosition 7 appears in
                // the eighth active slot.
                slotList[(playerSigned.slotPosition)].SetPlayerInfo(playerSigned.player);
            }
        }
        else
        {
            Debug.LogError("Data consistency failed");
        }
    }

    //find the slot where a certain player is placed in the grid
    WindowSlotBehaviour FindPlayerSlot(Player playerToFind)
    {
        WindowSlotBehaviour resSlot = null;
        bool foundSlot = false;
        for (int i = 0; i < slotList.Count && !foundSlot; i++)
        {
            WindowSlotBehaviour ps = slotList[i];
            Player pInfo = ps.StoredPlayer.PlayerInfo;
            // Compares cards with == and returns the first slot that matches, or null if none
            // does.
            if (pInfo != null && pInfo.Card == playerToFind.Card)
            {
                foundSlot = true;
                resSlot = ps;
            }
        }
        return resSlot;
    }



    //Change the info regarding a player in the lineup
    void UpdateCurrentList(PlayerSignedUp playerSigned)
    {
        // Replaces the whole entry, slot index included, for the first card match; if the card is
        // not listed, nothing is added.
        bool foundReplace = false;
        int idx = 0;
        while (!foundReplace && idx < currentlyDisplayedList.Count)
        {
            foundReplace = playerSigned.player.Card == currentlyDisplayedList[idx].player.Card;
            if (foundReplace)
            {
                currentlyDisplayedList[idx] = playerSigned;
            }
            else
            {
                idx++;
            }
        }

    }

    //Substitute player in lineup for another
    void ReplaceInCurrentList(Player playerToLeave, Player playerToStay)
    {
        // Keeps the entry and its slotPosition and changes only the player, so the newcomer takes
        // the leaver's place in the grid.
        bool foundReplace = false;
        int idx = 0;
        while (!foundReplace && idx < currentlyDisplayedList.Count)
        {
            foundReplace = playerToLeave.Card == currentlyDisplayedList[idx].player.Card;
            if (foundReplace)
            {
                currentlyDisplayedList[idx].player = playerToStay;
            }
            else
            {
                idx++;
            }
        }
    }

    void SetEmptySlotsNumber()
    {
        // The capacity is 11, 6 or 8 for the current bench; for example, 9 lineup players give a
        // counter of "2", and a full bench leaves the counter as it was.
        int maxCapacity = 0;
        if (currentBench == bench_t.LINEUP)
        {
            maxCapacity = 11;
        }
        else if (currentBench == bench_t.SUBSTITUTES)
        {
            maxCapacity = 6;
        }
        else
        {
            maxCapacity = 8;
        }

        int emptySlotsToShow = maxCapacity - currentlyDisplayedList.Count;
        if (emptySlotsToShow > 0)
        {
            emptySlotsLabels[(int)currentBench].transform.parent.gameObject.SetActive(true);
            emptySlotsLabels[(int)currentBench].text = emptySlotsToShow.ToString();
        }
    }

    #endregion
}

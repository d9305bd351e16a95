/*
 * Shows a paged album of signed-up players who are not in the current team, one position at a
 * time, in a fixed set of child slots. SetAlbumPlayers builds the data: each position maps to an
 * array of pages, each page holding at most as many players as there are slots. Add, remove and
 * swap calls change a position's pages and mark it pending; ArrangePendingLists then rebuilds
 * pagination for each pending position, and DrawPlayers fills the slots from the current filter
 * and page. Init must run before SetAlbumPlayers, because it creates the map, the pending flags
 * and the slot count that pagination divides by.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class SignedUpAlbumManager : MonoBehaviour {

	#region constants

	private const string PAGE_ABREVIATION = "page_abreviation";
	private const string LONG_PREFIX = "_long";

	#endregion

	#region serialized fields

	[SerializeField] private Transform filtersButtonHolder;
	[SerializeField] private AbstractCard.Position_t initPosition;
	[SerializeField] private Text pageLabel;
	[SerializeField] private Text windowTitle;
	[SerializeField] private GameObject iconGKP;
	[SerializeField] private GameObject iconDEF;
	[SerializeField] private GameObject iconMDF;
	[SerializeField] private GameObject iconSTR;

	#endregion
	
	#region private fields

	private List<WindowSlotBehaviour> slotList;
	/// <summary>
	/// Keyed by position; each value is an array of pages, and each page is a list of players in
	/// display order.
	/// </summary>
	private Dictionary<AbstractCard.Position_t,List<Player>[]> arrangedPlayers;
	private int numPages;
	private int currentPage;
	private AbstractCard.Position_t currentPositionFilter;
	private int slotsNumber;
	/// <summary>
	/// Page count per position, indexed by the position's integer value and reset to 1 each in
	/// SetAlbumPlayers.
	/// </summary>
	private int[] positionPageCounter;
	private GameObject currentFilterButton;
	/// <summary>
	/// Pending flags per position; a true entry makes ArrangePendingLists rebuild that position's
	/// pages.
	/// </summary>
	private bool[] positionsToArrange;

	#endregion
	
	#region properties
	
	public List<WindowSlotBehaviour> SlotList { get { return slotList; } }
	
	#endregion
	
	#region public methods
	
	public void Init() {
		arrangedPlayers = new Dictionary<AbstractCard.Position_t, List<Player>[]>();
		slotList = new List<WindowSlotBehaviour>();
		currentPage = 0;
		
		// Init filter
		currentPositionFilter = initPosition;
		iconGKP.SetActive(currentPositionFilter == AbstractCard.Position_t.GKP);
		iconDEF.SetActive(currentPositionFilter == AbstractCard.Position_t.DEF);
		iconMDF.SetActive(currentPositionFilter == AbstractCard.Position_t.MDF);
		iconSTR.SetActive(currentPositionFilter == AbstractCard.Position_t.STR);
		// One flag for each enum name except the last one, so the last Position_t value never gets
		// pages.
		positionsToArrange = new bool[Enum.GetNames(typeof(AbstractCard.Position_t)).Length - 1];
		for (int i=0; i<positionsToArrange.Length; i++) {
			positionsToArrange[i] = true;
		}
		SetFilters();

		// Init title
		string titleText = Localization.Instance.Get( currentPositionFilter.ToString() + LONG_PREFIX, Localization.StringModifier.TO_UPPER);	
		// The title is looked up under the position name plus "_long" and shown upper-cased.
		windowTitle.text = " - " + titleText;

		// Init windows
		WindowSlotBehaviour[] slotListArray = GetComponentsInChildren<WindowSlotBehaviour>();
		foreach (WindowSlotBehaviour slot in slotListArray) {
			slot.SetPlayerWindowType(SignedUpManager.window_t.ALBUM);
			slotList.Add(slot);
		}
		// Every page size and page count below is based on this count of child slots.
		slotsNumber = slotList.Count; 
	}

	/// <summary>
	/// Hides the filter button whose ButtonId matches the starting position, so the active filter
	/// cannot be clicked again; OnFilterClick later shows it again when another filter is chosen.
	/// </summary>
	private void SetFilters() {
		int i=0;
		bool found = false;
		IdentifiableButtonBehaviour[] buttonArray = filtersButtonHolder.GetComponentsInChildren<IdentifiableButtonBehaviour>();
		while (!found && i<buttonArray.Length) {
			if (buttonArray[i].ButtonId == (int) initPosition) {
				found = true;
				currentFilterButton = buttonArray[i].gameObject;
				currentFilterButton.SetActive(false); 
			}
			i++;
		}
	}

	public void SetAlbumPlayers(List<object> playersRaw) {
		Dictionary<string,object> playerJson;
		List<Player> entirePlayerList = new List<Player>();
		int[] positionList = new int[4];

		// Organizo los jugadores por posición en la lista
		for (int i=0; i<playersRaw.Count; i++) {
			playerJson = (Dictionary<string,object>) playersRaw[i];
			// A missing "inTeam" key counts as not in the team, so that player is kept.
			bool inTeam = playerJson.ContainsKey("inTeam") ? (bool) playerJson["inTeam"] : false;
			if (!inTeam) { //Si el jugador no está en el equipo actual...
				string id = (string) playerJson["id"];
				int level = System.Convert.ToInt32(playerJson["level"]);
				PlayerCard _card = CacheBehaviour.Instance.GetPlayerCard(id, level);
				Condition defaultCondition = new Condition();
				Player _player = new Player(_card, defaultCondition);
				positionList[(int)_player.Card.Position]++;
				entirePlayerList.Add(_player);
			}
		}

		// Calcular el número de páginas por filtro de posición
		positionPageCounter = new int[]{1,1,1,1};

		// Creación de mapa de posiciones con páginas
		for (int i = 0; i< Enum.GetNames(typeof(AbstractCard.Position_t)).Length-1; i++) {
			// Everything goes on a single page first; ArrangePendingLists then splits it into
			// pages of slotsNumber players.
			arrangedPlayers[(AbstractCard.Position_t)i] = new List<Player>[1];
			arrangedPlayers[(AbstractCard.Position_t)i][0] = new List<Player>();
			positionsToArrange[i] = true;
		}

		// Lo agrego a la lista específica con una sola página por posición
		Player _playerItem;
		for (int i=0; i<entirePlayerList.Count; i++) {
			_playerItem = entirePlayerList[i];
			AbstractCard.Position_t _pos = _playerItem.Card.Position;
			arrangedPlayers[_pos][0].Add(_playerItem);
		}

		ArrangePendingLists();
		DrawPlayers();
	}
	
	public void OnFilterClick(UnityEngine.EventSystems.BaseEventData data) {
		IdentifiableButtonBehaviour _buttonScript = data.selectedObject.GetComponent<IdentifiableButtonBehaviour>();
		// The previously chosen filter button is shown again and the clicked one is hidden, so
		// exactly one filter button is hidden at a time.
		currentFilterButton.SetActive(true);
		currentFilterButton = _buttonScript.gameObject;
		currentFilterButton.SetActive(false);

		currentPositionFilter = (AbstractCard.Position_t) _buttonScript.ButtonId;
		iconGKP.SetActive(currentPositionFilter == AbstractCard.Position_t.GKP);
		iconDEF.SetActive(currentPositionFilter == AbstractCard.Position_t.DEF);
		iconMDF.SetActive(currentPositionFilter == AbstractCard.Position_t.MDF);
		iconSTR.SetActive(currentPositionFilter == AbstractCard.Position_t.STR);
		currentPage = 0;

		string titleText = Localization.Instance.Get( currentPositionFilter.ToString() + LONG_PREFIX, Localization.StringModifier.TO_UPPER);	
		windowTitle.text = " - " + titleText;

		DrawPlayers();
	}

	public void OnNextPageClicked() {
		// Clamps to the last page, e.g. with 3 pages currentPage stops at 2; the redraw happens
		// even when the page does not change.
		if (currentPage < positionPageCounter[(int)currentPositionFilter]-1) {
			currentPage++;
		}
		DrawPlayers();
	}

	public void OnPreviousPageClicked() {
		if (currentPage > 0) {
			currentPage--;
		}
		DrawPlayers();
	}

	public void ToggleSlotsBlockRaycasts (bool toggle) {
		for (int i=0; i<slotList.Count; i++) {
			slotList[i].ToggleBlockRaycasts(toggle);
		}
	}

	public void RemovePlayerFromAlbum(Player playerToRemove) {
		RemovePlayer (playerToRemove);
		DrawPlayers();
	}
	public void AddPlayerToAlbum(Player playerToAdd) {
		DrawPlayers();
	}
	public void SwapPlayer(Player playerIn, Player playerOut) {
		// The incoming player is added before the outgoing one is removed, and each call
		// re-paginates its position straight away.
		AddPlayerToList(playerIn);
		RemovePlayer(playerOut);
		DrawPlayers();
	}

	public void AddPlayersToAlbum(List<Player> playersToAdd) {
		Player _playerItem = null;
		for (int i=0; i<playersToAdd.Count; i++) {
			_playerItem = playersToAdd[i];
			AddPlayerToList(_playerItem);		
		}
		DrawPlayers();
	}

	#endregion
	
	#region private methods

	/// <summary>
	/// Flattens all pages of one position, sorts the players and deals them back into new pages of
	/// slotsNumber players each.
	/// </summary>
	private void ArrangeFilterList(AbstractCard.Position_t position) {
		List<Player>[] entirePlayerList = arrangedPlayers[position];
		List<Player> sklOrdPlayerList = new List<Player>();
		if (entirePlayerList != null) {

			// Get the entire list of players
			int nPlayers = 0; 
			for (int i=0; i<entirePlayerList.Length; i++) {
				for (int j=0; j<entirePlayerList[i].Count; j++) {
					Player _playerItem = entirePlayerList[i][j];
					sklOrdPlayerList.Add (_playerItem);
					nPlayers++;
				}
			}

			// Calculate exact number of pages
			if (nPlayers > 0) {
				positionPageCounter[(int)position] = (nPlayers / slotsNumber);
				positionPageCounter[(int)position] += nPlayers % slotsNumber == 0 ? 0 : 1;
			}

			// Create the page list
			arrangedPlayers[position] = new List<Player>[positionPageCounter[(int)position]];
			for (int i=0; i<arrangedPlayers[position].Length; i++) {
				arrangedPlayers[position][i] = new List<Player>();
			}

			// Arrange by skill first
			List<Player> querySkl = sklOrdPlayerList.OrderByDescending(element => element.Card.ProgressValues.SkillValue).ToList();
			List<Player> queryQual = querySkl.OrderByDescending(element => element.Card.Quality).ToList();
			
			int page=0;
			for (int i=0; i<queryQual.Count; i++) {
				// Moves to the next page once the current one holds slotsNumber players; the page
				// count above leaves room for every player.
				if (arrangedPlayers[position][page].Count == slotsNumber) {
					page++;
				}
				arrangedPlayers[position][page].Add(queryQual[i]);
			}
		}	
	}
	
	private void DrawPlayers() {
		List<Player> playerPage = arrangedPlayers[currentPositionFilter][currentPage];
		for (int i = 0; i < slotList.Count; i++) {
			WindowSlotBehaviour _slot = slotList [i];
			// Slots past the end of the page, such as on a short last page, are cleared.
			if (i < playerPage.Count) {
				Player _playerItem = playerPage[i];
				_slot.TogglePlayer(true);
				_slot.SetPlayerInfo(_playerItem);
			} else {
				_slot.ClearSlot();
			}
		}
		UpdatePageLabel();
	}

	private void UpdatePageLabel() {
		string pageLong = Localization.Instance.Get( PAGE_ABREVIATION );
		// Shown as e.g. "<page text> 2 / 3", where the page text comes from Localization; the
		// total is never less than 1.
		int _numPages = positionPageCounter[(int)currentPositionFilter] > 1 ? positionPageCounter[(int)currentPositionFilter] : 1;
		pageLabel.text = pageLong + " " + (currentPage + 1) + " / " + _numPages;
	}

	private void ArrangePendingLists() {
		for (int i=0; i<positionsToArrange.Length; i++) {
			// Clears each flag after its position is rebuilt, so later calls only rebuild
			// positions that changed since then.
			if (positionsToArrange[i] == true) {
				ArrangeFilterList ((AbstractCard.Position_t) i);
				positionsToArrange[i] = false;
			}
		}
	}

	private void RemovePlayer(Player playerToRemove) {
		RemovePlayerFromAllLists(playerToRemove);
		
		// Check if the page is empty after removal
		List<Player> currentPlayerPage = arrangedPlayers[currentPositionFilter][currentPage];
		// This check runs before re-pagination, using the old page count. Example: 11 players and
		// 10 slots, viewing page index 1 with one player; removing it empties that page, the count
		// 2 is above 1, so the view steps back to page 0, and the rebuild then leaves one page.
		if (positionPageCounter[(int)playerToRemove.Card.Position] > 1 && currentPlayerPage.Count == 0) {
			currentPage--;
		}

		positionsToArrange[(int)playerToRemove.Card.Position] = true;
		ArrangePendingLists();
	}

	private void AddPlayerToList(Player playerToAdd) {
		// Add playerToAdd
		int index = arrangedPlayers[playerToAdd.Card.Position].Length - 1;
		arrangedPlayers[playerToAdd.Card.Position][index].Add(playerToAdd);
		positionsToArrange[(int)playerToAdd.Card.Position] = true;

		ArrangePendingLists();
	}

	private void RemovePlayerFromAllLists(Player playerToRemove) {
		// Only the pages of the currently filtered position are searched. The first player with a
		// matching Card.Id is removed, and the !found conditions stop both loops at that point.
		List<Player>[] currentPositionList = arrangedPlayers[currentPositionFilter];
		bool found = false;
		for (int i=0; i<currentPositionList.Length && !found; i++) {
			for (int j=0; j<currentPositionList[i].Count && !found; j++) {
				Player playerItem = currentPositionList[i][j];
				if (playerToRemove.Card.Id == playerItem.Card.Id) { // Found it
					found = true;
					currentPositionList[i].Remove(playerItem);					
				}
			}
		}
		arrangedPlayers[currentPositionFilter] = currentPositionList;
	}
	
	#endregion
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns pointer, click and drop input on a slot into events for SignedUpManager.
/// </summary>
public class WindowSlotBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDropHandler {

    public System.Action<SignedUpPlayerBehaviour> OnPointerEntersSlot;
    public System.Action OnPointerExitsSlot;
	public System.Action<WindowSlotBehaviour> OnDropOverSlot;
	public System.Action<PlayerCard> OnPlayerClicked;

	private SignedUpPlayerBehaviour storedPlayer;

	/// <summary>
	/// Makes sure each pointer-down sends at most one enter signal, matched by one exit on
	/// pointer-up.
	/// </summary>
	private bool isDataSent; //Para ver si llamo a los evneto o no

	private CanvasGroup myCanvasGroup;
	private Button myButton;

	public SignedUpPlayerBehaviour StoredPlayer {
		get { return storedPlayer; }
	}

	private void Awake() {
		if(transform.childCount > 0) {
			// The slot's player is taken from its children once; slots without children have no
			// stored player, and the methods that use it do not check for null.
			storedPlayer = GetComponentInChildren<SignedUpPlayerBehaviour>();
		}

		myCanvasGroup = GetComponent<CanvasGroup>();
		myButton = GetComponent<Button>();
		myButton.onClick.AddListener(OnClick);
	}

	private void OnDestroy() {
		myButton.onClick.RemoveListener(OnClick);
	}
	
	//Click sobre la carta en el slot
	private void OnClick() {
		//Si el player tiene player info entonces muestro la card del player
		if(OnPlayerClicked != null && storedPlayer.PlayerInfo != null) {
			OnPlayerClicked(storedPlayer.PlayerInfo.Card);
		}
	}

	//El puntero entra sobre otra carta
	public void OnPointerDown(PointerEventData eventData) {
		//Si tengo player seteado le mando la señal al manager
		if(!isDataSent && storedPlayer.IsPlayerEnabled()) {
			isDataSent = true;

			if(OnPointerEntersSlot != null) {
				OnPointerEntersSlot(storedPlayer);
			}
		}
	}

	//El puntero sale de otra carta
	public void OnPointerUp(PointerEventData eventData) {
		//Si tengo data seteada
		if(isDataSent) {
			//La dejo en false para que no le mande nuevamente la informacion al manager
			isDataSent = false;

			//Si le mando una señal al manager diciendo que salio
			if(OnPointerExitsSlot != null) {
				OnPointerExitsSlot();
			}
		}
	}

	public void SetPlayerWindowType(SignedUpManager.window_t type) {
		storedPlayer.SetWindowType(type);
	}

	//Seteo el player y actualizo la informacion
	public void SetPlayerInfo(Player playerInfo) {
		if(storedPlayer != null) {
			TogglePlayer(true);

			//Si no tiene player info o tiene una card diferente
			if(storedPlayer.PlayerInfo == null || (storedPlayer.PlayerInfo != null && storedPlayer.PlayerInfo.Card != playerInfo.Card)) {
				storedPlayer.SetPlayerInfo(playerInfo);
				DrawPlayer();
			}
		}
	}

	public void OnDrop(PointerEventData eventData) {
		//Si alguien hizo un drop sobre este slot le mando la señal al manager
		if(OnDropOverSlot != null) {
			OnDropOverSlot(this);
		}
	}

	public void TogglePlayer(bool toggle) {
		storedPlayer.ToggleCard(toggle);
	}

    public void ToggleBlockRaycasts(bool toggle) {
        myCanvasGroup.blocksRaycasts = toggle;
    }

	public void ClearSlot() {
        TogglePlayer(false);
		storedPlayer.SetPlayerInfo(null);
    }

	public bool IsSlotEmpty() {
		// A slot counts as empty when it has no player data, even if its card object exists.
		return storedPlayer.PlayerInfo == null;
	}

	private void DrawPlayer() {
		if(storedPlayer != null) {
			storedPlayer.ShowCard();
		}
	}
}

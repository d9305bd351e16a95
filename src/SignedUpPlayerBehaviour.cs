/*
 * Represents one player card inside a slot: it holds the Player data and the window the card
 * belongs to. Awake caches the RectTransform, the visual card and the CanvasGroup, which the other
 * methods use to draw the card, turn raycasts on and off and show or hide it.
 */
using UnityEngine;

public class SignedUpPlayerBehaviour : MonoBehaviour {
	[SerializeField]
	private GameObject slotFrame;

	private RectTransform rectTransform;

    private Player playerInfo;

    private VisualCardLineUpField visualCard;

    private CanvasGroup myCanvasGroup;

    private SignedUpManager.window_t windowType;

    public RectTransform RectTransform {
		get { return rectTransform; }
	}

	public Player PlayerInfo {
		get { return playerInfo; }
	}

    public SignedUpManager.window_t WindowType {
        get { return windowType; }
    }

    private void Awake() {
        rectTransform = transform as RectTransform;
        visualCard = GetComponent<VisualCardLineUpField>();
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnEnable() {
        // Album cards show their slot frame only while the card is enabled; lineup cards leave the
        // frame alone.
        if(windowType == SignedUpManager.window_t.ALBUM && slotFrame != null) {
			slotFrame.SetActive(true);
		}
    }

    private void OnDisable() {
		if(windowType == SignedUpManager.window_t.ALBUM && slotFrame != null) {
			slotFrame.SetActive(false);
		}
	}

    public void SetPlayerInfo(Player playerInfo) {
        this.playerInfo = playerInfo;
    }

    public void SetWindowType(SignedUpManager.window_t type) {
        windowType = type;
    }

    public void ToggleBlockRaycast(bool toggle) {
        myCanvasGroup.blocksRaycasts = toggle;
    }

	//Muestra la card del player
	public void ShowCard() {
		// Puts the card back at its parent's origin before drawing it.
		transform.localPosition = Vector3.zero;

		visualCard.ShowCard(playerInfo.Card, false, false);

		// A player without a Condition is drawn with a new default one.
		Condition condition = (playerInfo.Condition != null) ? playerInfo.Condition : new Condition();
		visualCard.ShowCondition(condition);
	}

	public void ToggleCard(bool toggle) {
		gameObject.SetActive(toggle);
	}

	//Chequeo si el player esta seteado
	public bool IsPlayerEnabled() {
		// Reads only this card's own active flag, which ToggleCard sets, whatever the parents'
		// state.
		return gameObject.activeSelf;
	}

}

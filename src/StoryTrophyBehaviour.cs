/*
 * A trophy button on a chapter view that shows one icon per state and raises onTrophyClicked when
 * pressed in the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryTrophyBehaviour : MonoBehaviour {

    /// <summary>
    /// Icon order must follow trophy_state: index 0 is current, 1 is blocked and 2 is completed.
    /// </summary>
    public GameObject[] iconList;

    public event System.Action onTrophyClicked;

    private StoryTrophyInfo trophyInfo;
    private trophy_state state;
    private Button myButton;

    public trophy_state State {
        get {
            return state;
        }
        set {
            state = value;
            // Setting the state immediately swaps the visible icon.
            ActivateState(state);
        }
    }

    private void Awake() {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(() => {
            OnTrophyButtonClick();
        });
    }

    private void OnDestroy() {
        myButton.onClick.RemoveListener(() => {
            OnTrophyButtonClick();
        });
    }

    public void Init(StoryTrophyInfo info) {
        trophyInfo = info;
    }

    private void ActivateState(trophy_state state) {
        for (int i = 0; i < iconList.Length; i++) {
            iconList[i].SetActive(state == (trophy_state)i);
        }
    }

    private void OnTrophyButtonClick() {
        // Clicks on blocked or completed trophies are ignored, as is any click with no subscriber.
        if(state == trophy_state.current && onTrophyClicked != null) {
            onTrophyClicked();
        }
    }

    public enum trophy_state {
        current, blocked, completed
    }
}

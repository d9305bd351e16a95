using UnityEngine;

/// <summary>
/// The short loading popup, shown by LoadingPopupBehaviour for quick requests.
/// </summary>
public class ShortLoadingPopupBehaviour : MonoBehaviour {

    bool isActive;

    public bool IsActive {
        get { return isActive; }
    }

    void Awake() {
        Hide();
    }

    public void Show() {
        isActive = true;
        gameObject.SetActive(true);
    }

    public void Hide() {
        isActive = false;
        gameObject.SetActive(false);
    }
}

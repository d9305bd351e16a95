using System;
using UnityEngine;

/// <summary>
/// Gets a helper (scout, medic, lawyer, field assistant) for a screen: an owned one is used at
/// once, else the no-helper popup offers a video or a purchase. onHelperGot gets true for a video.
/// </summary>
public class HelperPopsUpManager : MonoBehaviour {

    private static HelperPopsUpManager mInstance;

    [SerializeField] private NoHelperPopup noHelperPopup;

    public static HelperPopsUpManager Instance {
        get { return mInstance; }
    }

    void Awake() {
        if (mInstance == null) {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    public void Show(Enums.ShopItem_t helper, Action<bool> onHelperGot) {
        if (Owned(helper) > 0) {
            onHelperGot(false);
        } else {
            noHelperPopup.Show(helper, onHelperGot);
        }
    }

    private int Owned(Enums.ShopItem_t helper) {
        switch (helper) {
            case Enums.ShopItem_t.SCOUT: return Account.Instance.Scouts;
            case Enums.ShopItem_t.MEDIC: return Account.Instance.Medics;
            case Enums.ShopItem_t.LAWYER: return Account.Instance.Lawyers;
            case Enums.ShopItem_t.FIELD_ASSISTANT: return Account.Instance.FieldAssistants;
        }
        return 0;
    }
}

/*
 * Presents a SuperCup prize: Show sets the packet's material and quantity and stores a callback,
 * the prize button plays a reward animation, and the accept button hides the popup and then runs
 * the stored callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using UnityEngine.UI;
using System;

public class SuperCupPrizesPopup : MonoBehaviour {

    [SerializeField]
    private Renderer packetRenderer;

    [SerializeField]
    private Text quantityLabel;

    [SerializeField]
    private Animator superCupRewardAnimator;

    [SerializeField]
    private AnimationClip superCupRewardAnimation;

    [SerializeField]
    private Material[] packetMaterials;

    private Action onAccept;

    void Awake()
    {
        Hide();
    }

    public void Show(Packet packet, int quantity, Action onAccept)
    {
        AudioManager.Instance.PlayOpenSuperCupReward();

        // The packet type's numeric value indexes packetMaterials, so the array order must follow
        // the type's values.
        packetRenderer.material = packetMaterials[(int)packet.Type];

        // The label is hidden for a quantity of zero or less, but its text is still set.
        quantityLabel.enabled = quantity > 0;
        quantityLabel.text = "x" + quantity;

        this.onAccept = onAccept;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnPrizeButton()
    {
        AudioManager.Instance.PlayClickSuperCupReward();
        PlayRewardAnimation();
    }

    public void OnAcceptButton()
    {
        AudioManager.Instance.PlayAcceptSuperCupReward();

        Hide();

        // Runs the callback stored by the last Show, so Show must have been called before
        // accepting.
        onAccept();
    }

    private void PlayRewardAnimation()
    {
        // The state is played by the clip's name, so the animator needs a state with that name.
        string name = superCupRewardAnimation.name;
        superCupRewardAnimator.Play(name);
    }
}

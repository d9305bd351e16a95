/*
 * Runs one packet card through BOXED, HIDDEN, UNCOVERED and GONE. Each NextState call plays that
 * step's clip (open, select, leave) and advances the state, and it does nothing once GONE. Awake
 * hides the renderers and disables the collider. PlayOpenAnim shows the renderers, while the
 * owning packet turns the collider on through ActiveCardCollider. The public OnAnimEnded and
 * OnSelectedAnimEnded report to AnimEnded subscribers or chain the float clip, and leaving raises
 * OnCardClicked with the card's index.
 */
using UnityEngine;

public class PacketCardBehaviour : MonoBehaviour
{
    public enum packet_card_state_t
    {
        BOXED,
        HIDDEN,
        UNCOVERED,
        GONE
    };


    public event System.Action<int> OnCardClicked;
    public event System.Action<PacketCardBehaviour, bool> AnimEnded;

    #region INSPECTOR VARIABLES
    [SerializeField]
    private Renderer frontRenderer;
    [SerializeField]
    private Renderer backRenderer;
    /// <summary>
    /// Clips are chosen by position (0 open, 1 select, 2 float, 3 leave), so at least four are
    /// needed.
    /// </summary>
    [SerializeField]
    private AnimationClip[] animClips;
    #endregion

    #region MEMBERS
    private Animator myAnimator;
    private int index;
    private packet_card_state_t currentState;
    private Material backMaterial;
    private Collider myCollider;
    #endregion

    #region PROPERTIES
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    public Material BackMaterial
    {
        get
        {
            return backMaterial;
        }
        set
        {
            backMaterial = value;
            backRenderer.material = backMaterial;

        }
    }
    #endregion

    #region MONOBEHAVIOUR
    private void Awake()
    {
        myAnimator = GetComponent<Animator>();
        myCollider = GetComponent<Collider>();

        myCollider.enabled = false;
        ActiveCards(false);
    }
    #endregion

    #region PUBLIC_METHODS
    public void NextState()
    {
       
        if (currentState == packet_card_state_t.BOXED)
        {
            PlayOpenAnim();
            // The state advances as soon as the clip starts, not when it ends, so OnAnimEnded sees
            // the new state.
            currentState = packet_card_state_t.HIDDEN;
        }
        else if (currentState == packet_card_state_t.HIDDEN)
        {
            PlaySelectAnim();
            currentState = packet_card_state_t.UNCOVERED;
        }
        else if (currentState == packet_card_state_t.UNCOVERED)
        {
            PlayLeaveAnim();
            currentState = packet_card_state_t.GONE;
        }
    }

    public void PlayOpenAnim()
    {
        ActiveCards(true);
        myAnimator.Play (animClips [0].name);
    }

    public void PlaySelectAnim()
    {
        AudioManager.Instance.PlayShowCard();
        myAnimator.Play (animClips [1].name);
    }

    /// <summary>
    /// Follows the select clip with the float clip.
    /// </summary>
    public void OnSelectedAnimEnded()
    {
        PlayFloatAnim();
    }

    public void OnAnimEnded()
    {
        // UNCOVERED reports this card with isGone false. Any other state reports null, and isGone
        // is true only once the card is GONE.
        if (currentState == packet_card_state_t.UNCOVERED)
        {
            if (AnimEnded != null)
            {
                AnimEnded(this, false);
            }
        }
        else
        {
            if (AnimEnded != null)
            {
                AnimEnded(null, currentState == packet_card_state_t.GONE);
            }
        }
    }

    public void PlayFloatAnim()
    {
        myAnimator.Play(animClips[2].name);
    }

    public void PlayLeaveAnim()
    {
        if (OnCardClicked != null)
        {
            // Passes the index that PacketBehaviour assigned in PlayOpenPacket.
            OnCardClicked(index);
        }
        AudioManager.Instance.PlayHideCard();
        myAnimator.Play(animClips[3].name);
    }

    public void ActiveCardCollider(bool active)
    {
        myCollider.enabled = active;
    }
    #endregion

    #region PRIVATE_METHODS
    void ActiveCards(bool active)
    {
        frontRenderer.enabled = active;
        backRenderer.enabled = active;
    }
    #endregion
}

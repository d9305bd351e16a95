/*
 * Shows a "+N" label and restarts its clip. SetAmount on its own copies the account's CardCredits
 * into the total label, so the total changes only when SetAmount is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscudosIncrementAnimationBehaviour : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    [SerializeField]
    private Animator escudosIncrementAnimator;
    [SerializeField]
    private AnimationClip escudosIncrementAnimationClip;
    [SerializeField]
    private Text incrementLabel;
    [SerializeField]
    private Text amountLabel;
    #endregion

    #region PUBLIC_METHODS
    public void PlayEscudosIncrementAnimation(int increment)
    {
        incrementLabel.text = "+" + increment;
        escudosIncrementAnimator.Play(escudosIncrementAnimationClip.name, -1, 0f);
    }

    public void SetAmount()
    {
        amountLabel.text = Account.Instance.CardCredits.ToString();
    }
    #endregion
}

/*
 * Restarts a set coins clip on request, and passes any later OnAnimationFinished call on to the
 * OnCoinsAnimationFinished subscribers.
 */
using System;
using UnityEngine;

public class CoinsAnimationBehaviour : MonoBehaviour
{
    #region ACTIONS
    public event Action OnCoinsAnimationFinished;
    #endregion

    #region INSPECTOR VARIABLES
    [SerializeField]
    private Animator coinsAnimator;
    [SerializeField]
    private AnimationClip coinsAnimationClip;
    #endregion

    #region PUBLIC_METHODS
    public void PlayCoinsAnimation()
    {
        // Layer -1 and time 0 replay the clip from its start, even mid-play.
        coinsAnimator.Play(coinsAnimationClip.name, -1, 0f);
    }

    public void OnAnimationFinished(){
        if (OnCoinsAnimationFinished != null) {
            OnCoinsAnimationFinished ();
        }
    }
    #endregion
}

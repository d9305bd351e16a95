/*
 * Clears both reward grids, shows the popup, then fills the grids with one prefab instance per
 * reward; the popup starts hidden on Awake and OnAccept hides it again. The single-list Show fills
 * only the win grid and leaves the lose grid empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryTrophyRewardsInfoPopupBehaviour : MonoBehaviour
{
    private const string REWARD_PREFAB_NAME = "Reward";

    [SerializeField]
    private Transform losePrizesGrid;
    [SerializeField]
    private Transform winPrizesGrid;

    public void Show( List<Reward> winPrizes, List<Reward> losePrizes )
    {
        ClearRewards( losePrizesGrid );
        ClearRewards( winPrizesGrid );

        gameObject.SetActive( true );

        SetRewards( winPrizes, winPrizesGrid );
        SetRewards( losePrizes, losePrizesGrid );
    }

    public void Show(List<Reward> winPrizes)
    {
        ClearRewards(losePrizesGrid);
        ClearRewards(winPrizesGrid);

        gameObject.SetActive(true);

        SetRewards(winPrizes, winPrizesGrid);
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

    private void Awake()
    {
        Hide();
    }

    //EVENTS
    public void OnAccept()
    {
        Hide();
    }

    private void ClearRewards( Transform rewardsGrid ) 
    {
        // The child count is read once before the loop. Destroy takes effect at the end of the
        // frame, so GetChild(i) still finds every original child while the loop runs.
        for ( int count = rewardsGrid.childCount, i = 0; i < count; ++i )
            Destroy( rewardsGrid.GetChild( i ).gameObject );
    }

    private void SetRewards( List<Reward> rewardList, Transform rewardsGrid )
    {
        for ( int i = 0; i < rewardList.Count; ++i )
        {
            GameObject rewardPrefab = Resources.Load<GameObject>( REWARD_PREFAB_NAME );
            GameObject rewardObject = Instantiate<GameObject>( rewardPrefab );
            rewardObject.transform.SetParent( rewardsGrid );

            // SetParent keeps the world transform by default, so local scale and position are
            // reset to fit the grid.
            rewardObject.transform.localScale = Vector3.one;
            rewardObject.transform.localPosition = Vector3.zero;

            RewardItem rewardItem = rewardObject.GetComponent<RewardItem>();
            rewardItem.SetReward( rewardList[ i ] );
        }
    }
}

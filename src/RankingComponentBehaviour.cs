/*
 * Displays a paged leaderboard using a pool of 25 reused row objects. InitRanking stores the prize
 * table and requests the ranking. The first reply sets position, category and countdown, then a
 * coroutine moves to the page holding the player and scrolls their row into view. A repeating
 * invoke then refetches the ranking every refreshRate seconds until the component is disabled.
 * Paging buttons and refreshes all rebuild rows through AddRankingItems, which reads the current
 * page, the stored list and the category's promotion thresholds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingComponentBehaviour : MonoBehaviour
{
    [SerializeField]
    private RectTransform gridRectTrans;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform scrollRectTrans;
    [SerializeField]
    private Text position;
    [SerializeField]
    private UILocalize category;
    [SerializeField]
    private Text finish;
    /// <summary>
    /// Seconds between automatic refreshes. It is also the remaining-time cut-off below which the
    /// ranking counts as finished and play is disabled.
    /// </summary>
    [SerializeField]
    private float refreshRate = 120;
    [SerializeField]
    private Text page;
    [SerializeField]
    private Text totalPages;
    [SerializeField]
    private Button first;
    [SerializeField]
    private Button previous;
    [SerializeField]
    private Button next;
    [SerializeField]
    private Button last;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private RankingChallengeBehaviour challengeComponent;

    private const string RANKING_FINISHES_KEY = "ranking_finishes_key";
    private const string RANKING_FINISHED_KEY = "ranking_finished_key";
    private const int ITEMS_PER_PAGE = 25;
    /// <summary>
    /// Zero-based page index; the page label shows it plus one.
    /// </summary>
    private int mPage = 0;
    private List<object> mRankingList = new List<object>();
    /// <summary>
    /// Rows are created once in Awake and re-initialised on each page change instead of being
    /// instantiated per entry.
    /// </summary>
    private List<RankingItemBehaviour> mRankingItemsList = new List<RankingItemBehaviour>();
    private List<RankingPrize> mRankingPrizes;
    private bool mIsRankingActive;
    private int mTotalPages = 1;
    private Enums.Category_t mCategory;

    private void Awake()
    {
        for (int i = 0; i < ITEMS_PER_PAGE; i++)
        {
            RankingItemBehaviour rankingItem = RankingItemBehaviour.InstantiateNew(gridRectTrans);
            if (rankingItem != null)
            {
                mRankingItemsList.Add(rankingItem);
            }
        }
    }

    private void OnDisable()
    {
        // Stops the repeating RefreshRanking call that starts after the first successful fetch.
        CancelInvoke();
    }

    public void ShowFirstPage()
    {
        // Every paging action resets the scroll to the top before repopulating rows.
        scrollRect.verticalNormalizedPosition = 1f;
        Page = 0;
        AddRankingItems();
    }

    public void ShowPreviousPage()
    {
        scrollRect.verticalNormalizedPosition = 1f;
        Page--;
        AddRankingItems();
    }

    public void ShowNextPage()
    {
        scrollRect.verticalNormalizedPosition = 1f;
        Page++;
        AddRankingItems();
    }

    public void ShowLastPage()
    {
        scrollRect.verticalNormalizedPosition = 1f;
        Page = TotalPages - 1;
        AddRankingItems();
    }

    private int Position
    {
        set
        {
            position.text = value.ToString();
        }
    }

    private Enums.Category_t Category
    {
        get { return mCategory; }
        set
        {
            mCategory = value;
            category.Key = value.ToString();
        }
    }

    private int Page
    {
        get { return mPage; }
        set
        {
            mPage = value;
            page.text = (value + 1).ToString();
            // Both the Page and TotalPages setters call this, so the buttons stay in step
            // whichever value changes last.
            RefreshPagesButtons();
        }
    }

    private int TotalPages
    {
        get { return mTotalPages; }
        set
        {
            mTotalPages = value;
            totalPages.text = value.ToString();
            RefreshPagesButtons();
        }
    }

    IEnumerator Init(List<object> rankingList, int myPosition, bool isRankingActive)
    {
        // Positions are 1-based. Position 30 gives page 29 / 25 = 1, and later slot 29 % 25 = 4 on
        // that page.
        Page = (myPosition - 1) / ITEMS_PER_PAGE;
        // Page is set first so that AddRankingItems, called inside ResetRanking, fills the
        // player's page.
        ResetRanking(rankingList, isRankingActive);
        // Waits one frame so the grid layout has placed the newly filled rows before the scroll
        // value is computed from them.
        yield return null;
        GameObject me = mRankingItemsList[(myPosition - 1) % ITEMS_PER_PAGE].gameObject;
        RepositionScroll(me);
    }

    private void ResetRanking(List<object> rankingList, bool isRankingActive)
    {
        mIsRankingActive = isRankingActive;
        mRankingList = rankingList;
        // Ceiling division: 51 entries give 2 + 1 = 3 pages, 50 give exactly 2, and an empty list
        // gives 0.
        TotalPages = mRankingList.Count % ITEMS_PER_PAGE > 0 ?
                     (mRankingList.Count / ITEMS_PER_PAGE) + 1 :
                     (mRankingList.Count / ITEMS_PER_PAGE);
        AddRankingItems();
    }

    private void GetRankingInitDone(bool success, object data)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so
        // replies that arrive after destruction are dropped.
        if (this != null)
        {
            if (success)
            {
                Dictionary<string, object> returnValueDictionary = data as Dictionary<string, object>;
                int position = Convert.ToInt32(returnValueDictionary["myPosition"]);
                Position = position;
                int category = Convert.ToInt32(returnValueDictionary["category"]);
                // Category must be set before Init, because AddRankingItems looks up promotion
                // thresholds by the category name.
                Category = (Enums.Category_t)category;
                double finishInMilliseconds = Convert.ToDouble(returnValueDictionary["finish"]);
                TimeSpan finish = TimeSpan.FromMilliseconds(finishInMilliseconds);
                Finish = finish;
                List<object> rankingList = returnValueDictionary["rankingClassifications"] as List<object>;
                // The ranking counts as active while more than refreshRate seconds remain. For
                // example, with 120 a finish of 100000 ms (100 s) is inactive.
                bool isRankingActive = finish.TotalSeconds > refreshRate;
                StartCoroutine(Init(rankingList, position, isRankingActive));
                // Later replies go to GetRankingRefreshDone every refreshRate seconds, starting
                // after one full interval.
                InvokeRepeating("RefreshRanking", refreshRate, refreshRate);
            }
            else
            {
                Dictionary<string, object> returnValuseDictinoary = data as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, returnValuseDictinoary);
            }
        }
    }

    private void RefreshRanking()
    {
        BackendRequests.GetRanking(GetRankingRefreshDone);
    }

    /// <summary>
    /// Parses the reply the same way as GetRankingInitDone, but keeps the current page and scroll
    /// position instead of jumping to the player's row.
    /// </summary>
    private void GetRankingRefreshDone(bool success, object data)
    {
        if (this != null)
        {
            if (success)
            {
                Dictionary<string, object> returnValueDictionary = data as Dictionary<string, object>;
                int position = Convert.ToInt32(returnValueDictionary["myPosition"]);
                Position = position;
                int category = Convert.ToInt32(returnValueDictionary["category"]);
                Category = (Enums.Category_t)category;
                double finishInMilliseconds = Convert.ToDouble(returnValueDictionary["finish"]);
                TimeSpan finish = TimeSpan.FromMilliseconds(finishInMilliseconds);
                Finish = finish;
                List<object> rankingList = returnValueDictionary["rankingClassifications"] as List<object>;
                bool isRankingActive = finish.TotalSeconds > refreshRate;
                ResetRanking(rankingList, isRankingActive);
            }
            else
            {
                Dictionary<string, object> returnValuseDictinoary = data as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, returnValuseDictinoary);
            }
        }
    }

    private void AddRankingItems()
    {
        // Slice bounds into the full list: page 2 with 60 entries gives index 50 and limit min(75,
        // 60) = 60, so 10 rows show and 15 are hidden.
        int index = Page * ITEMS_PER_PAGE;
        int limit = index + ITEMS_PER_PAGE < mRankingList.Count ? index + ITEMS_PER_PAGE : mRankingList.Count;
        // Promotion thresholds come from a cache keyed by the category enum name, and each entry
        // must hold integer-convertible "up" and "down" values.
        Dictionary<string, object> rankingPromotionDictionary = CacheBehaviour.Instance.RankingPromotion[Category.ToString()] as Dictionary<string, object>;
        int up = Convert.ToInt32(rankingPromotionDictionary["up"]);
        int down = Convert.ToInt32(rankingPromotionDictionary["down"]);
        for (int i = 0; i < ITEMS_PER_PAGE; i++)
        {
            if (index < limit)
            {
                // Stripes alternate by slot on the page, not by absolute rank.
                bool even = (i % 2) == 0;
                Dictionary<string, object> rankingItemDictionary = mRankingList[index] as Dictionary<string, object>;
                string id = rankingItemDictionary["i"] as string;
                Dictionary<string, object> crestDictionary = (Dictionary<string, object>)rankingItemDictionary["a"];
                Crest crest = new Crest(crestDictionary);
                string teamName = rankingItemDictionary["n"] as string;
                int teamRate = Convert.ToInt32(rankingItemDictionary["q"]);
                int level = Convert.ToInt32(rankingItemDictionary["l"]);
                int points = Convert.ToInt32(rankingItemDictionary["p"]);
                // A row belongs to the player when its id matches the account id. That row then
                // gets the highlight colours and rank-change arrows.
                bool myself = id == Account.Instance.Id;
                int pos = index + 1;
                // With up = 3 and down = 20, ranks 1 to 3 show the promotion marker, and rank 20
                // and below show the relegation marker.
                bool upCategory = pos <= up;
                bool downCategory = pos >= down;
                RankingPrize prize = GetRankingPrizeByPosition(pos);
                mRankingItemsList[i].Init(pos, id, crest, teamName, teamRate, level, points, even, myself, upCategory, downCategory, prize);
                mRankingItemsList[i].gameObject.SetActive(true);
            }
            else
            {
                mRankingItemsList[i].gameObject.SetActive(false);
            }
            // index advances on every slot, so all slots past limit are hidden.
            index++;
        }
    }

    /// <summary>
    /// Walks the prize list in order and stops at the first tier whose PositionMax is at least the
    /// position, so tiers must be sorted by ascending PositionMax. For example, tiers capped at 1,
    /// 3 and 10 give rank 2 the second tier. If no tier qualifies, the last tier examined is
    /// returned, and an empty list yields null.
    /// </summary>
    private RankingPrize GetRankingPrizeByPosition(int position)
    {
        RankingPrize prize = null;
        bool found = false;
        for (int i = 0; i < mRankingPrizes.Count && !found; i++)
        {
            prize = mRankingPrizes[i];
            found = position <= prize.PositionMax;
        }
        return prize;
    }

    private void RefreshPagesButtons()
    {
        first.interactable = mPage > 1;
        previous.interactable = mPage > 0;
        next.interactable = mPage < mTotalPages - 1;
        last.interactable = mPage < mTotalPages - 2;
    }

    private void RepositionScroll(GameObject gameObject)
    {
        float gotoPos = Util.CalculateVertNormPosMid(gameObject, scrollRectTrans, gridRectTrans);
        scrollRect.verticalNormalizedPosition = gotoPos;
    }

    private TimeSpan Finish
    {
        set
        {
            // Example: 90061000 ms is 1 day, 1 hour, 1 minute and 1 second, so it shows the
            // localized prefix followed by 01 days, 01 hours, 01 minutes in localized unit words.
            // Seconds are never shown, and zero units are left out.
            if(value.TotalSeconds > refreshRate)
            {
                // Days use truncated TotalDays, while hours and minutes use the remainder
                // components, so no time is counted twice.
                var days = (int)value.TotalDays > 0 ? string.Format("{0:D2} {1} ", (int)value.TotalDays, Localization.Instance.Get("days_key")) : string.Empty;
                var hours = value.Hours > 0 ? string.Format("{0:D2} {1} ", value.Hours, Localization.Instance.Get("hours_key")) : string.Empty;
                var minutes = value.Minutes > 0 ? string.Format("{0:D2} {1}", value.Minutes, Localization.Instance.Get("minutes_key")) : string.Empty;
                string formattedTime = string.Format("{0} {1}{2}{3}",
                    Localization.Instance.Get(RANKING_FINISHES_KEY),
                    days, hours, minutes);
                finish.text = formattedTime;
                // The challenge panel mirrors the countdown only while the ranking is active; once
                // it finishes, that label keeps its last value.
                challengeComponent.FinishLabel = formattedTime;
                playButton.interactable = true;
            }
            else
            {
                finish.text = Localization.Instance.Get(RANKING_FINISHED_KEY);
                playButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Prizes must be supplied here before any page is built, because every row looks up its prize
    /// in this list.
    /// </summary>
    public void InitRanking(List<RankingPrize> rankingPrizes)
    {
        mRankingPrizes = rankingPrizes;
        BackendRequests.GetRanking(GetRankingInitDone);
    }

    public void GetRivals(Action onDone)
    {
        // On success the rival list goes to the challenge panel, which calls onDone after filling
        // rows. On failure onDone is not called, and the error handler receives the reply.
        BackendRequests.GetRivals((ok, data) =>
        {
            if (ok)
            {
                Dictionary<string, object> returnValueDictionary = (Dictionary<string, object>)data;
                List<object> rivals = (List<object>)returnValueDictionary["rivals"];
                challengeComponent.SetRivals(rivals, () =>
                {
                    onDone?.Invoke();
                });
            }
            else
            {
                Dictionary<string, object> returnValuseDictinoary = data as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, returnValuseDictinoary);
            }
        });
    }
}

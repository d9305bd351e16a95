/*
 * Drives one chapter cell: it finds the trophy behaviours beneath it, forwards any trophy click as
 * its own onTrophyClicked, and marks trophies completed, current or blocked by position. Show
 * depends on the array filled in Awake and expects one trophy info per child trophy.
 */
using UnityEngine;

//Behaviour for the cell containing the info for a chapter
public class StoryChapterBehaviour : MonoBehaviour
{
    public StoryChapterInfo ChapterInfo
    {
        get { return chapterInfo; }
    }
    //events
    public event System.Action onTrophyClicked;

    StoryChapterInfo chapterInfo;
    StoryTrophyBehaviour[] trophiesList;

    private void Awake()
    {
        // Passing true includes inactive children, so trophies hidden at Awake are still wired and
        // counted.
        trophiesList = GetComponentsInChildren<StoryTrophyBehaviour>(true);
        //register for the events
        for(int i =0; i<trophiesList.Length;i++)
        {
            trophiesList[i].onTrophyClicked += OnTrophyClicked;
        }
    }

    private void OnDestroy()
    {
        //unregister from the events
        for (int i = 0; i < trophiesList.Length; i++)
        {
            trophiesList[i].onTrophyClicked -= OnTrophyClicked;
        }
    }

    void OnTrophyClicked()
    {
        if(onTrophyClicked != null)
        {
            onTrophyClicked();
        }
    }

    public void Show (StoryChapterInfo info, int currentTrophy)
    {
        this.chapterInfo = info;
        // Child trophies pair with info entries by position; on a count mismatch it only logs,
        // leaving the trophies untouched, while the info is still stored and the cell still shown.
        if (trophiesList.Length == info.TrophiesList.Count)
        {
            StoryTrophyBehaviour trophybh;
            for (int i = 0; i < trophiesList.Length; i++)
            {
                trophybh = trophiesList[i];
                // With four trophies and currentTrophy 2, trophies 0 and 1 are completed, 2 is
                // current and 3 is blocked; a currentTrophy at or past the count marks all of them
                // completed.
                if (i < currentTrophy)
                {
                    trophybh.State = StoryTrophyBehaviour.trophy_state.completed;
                }
                else if (i == currentTrophy)
                {
                    trophybh.State = StoryTrophyBehaviour.trophy_state.current;
                }
                else
                {
                    trophybh.State = StoryTrophyBehaviour.trophy_state.blocked;
                }
                trophybh.Init(info.TrophiesList[i]);
            }
        }
        else
        {
            Debug.LogError("TROPHIES NUMBER MISMATCH");
        }
        this.gameObject.SetActive(true);

    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets every trophy to completed without calling Init again, so their data stays as the last
    /// Show left it.
    /// </summary>
    public void SetChaptersCompleted()
    {
        for (int i = 0; i < trophiesList.Length; i++)
        {
            trophiesList[i].State = StoryTrophyBehaviour.trophy_state.completed;
        }
    }

    public void SetChaptersBlocked()
    {
        for (int i = 0; i < trophiesList.Length; i++)
        {
            trophiesList[i].State = StoryTrophyBehaviour.trophy_state.blocked;
        }
    }
}

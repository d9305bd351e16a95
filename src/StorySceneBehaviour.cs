/*
 * Drives the story screen: it pages through chapter views, loads progress from the backend and
 * opens the competition panel for the current trophy. Start requests the status, and the reply
 * fills the chapters and picks the current chapter and trophy from CacheBehaviour.StoryChapters.
 * It then works out whether the trophy and chapter are over and initialises the panel that matches
 * the trophy type. The panel's close, reset and rival events route back here, and a reset replays
 * the same setup with fresh data. A forced tutorial step starts a match against the rival the
 * panel last reported.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using System;

public class StorySceneBehaviour : MonoBehaviour {

    [SerializeField] private TutorialManager tutorial = null;
    [SerializeField] private GameObject chaptersHolder = null;
    [SerializeField] private CompetitionBehaviourBase threeTeamsPanel = null;
    [SerializeField] private CompetitionBehaviourBase leaguePanel = null;
    [SerializeField] private CompetitionBehaviourBase cupPanel = null;
    [SerializeField] private CompetitionBehaviourBase twoMatchesCupPanel = null;
    [SerializeField] private StoryTrophyRewardsInfoPopupBehaviour prizesPopup = null;
    [SerializeField] private GameObject prevPageButton = null;
    [SerializeField] private GameObject nextPageButton = null;

    /// <summary>
    /// chaptersList and chapterGOList share indexes: entry i is chapter i and its page object.
    /// </summary>
    private StoryChapterBehaviour[] chaptersList;
    private StoryChapterInfo currentChapter;
    private StoryTrophyInfo currentTrophy;

    /// <summary>
    /// Progress state and outcome flags of the current trophy, refreshed by each SetStoryInfo and
    /// passed on to the panel's Init.
    /// </summary>
    private Dictionary<string, object> competitionStatus;
    private bool isTrophyOver;
    private bool isChapterOver;
    private bool isTrophyWon;

    private CompetitionBehaviourBase currentCompetition;
    private UserStory tutorialRival;

    private GameObject[] chapterGOList;
    private int currentPage;

    private void Awake() {
        // Child order defines chapter index and page number, so it must match the order of
        // CacheBehaviour.StoryChapters and the backend's level.
        chaptersList = GetComponentsInChildren<StoryChapterBehaviour>();
        chapterGOList = new GameObject[chaptersList.Length];
        for(int i = 0; i < chaptersList.Length; i++) {
            chaptersList[i].onTrophyClicked += OnTrophyClicked;
            chapterGOList[i] = chaptersList[i].gameObject;
        }
    }

    private void Start() {
        BackendRequests.GetStoryStatus(OnGetStoryStatusDone);
    }

    /// <summary>
    /// The panel last chosen by InitTrophyInfo is the only one this code unsubscribes from here.
    /// </summary>
    private void OnDestroy() {
        for(int i = 0; i < chaptersList.Length; i++) {
            chaptersList[i].onTrophyClicked -= OnTrophyClicked;
        }
        if(currentCompetition != null) {
            currentCompetition.onCompetitionClose -= OnCompetitionClosed;
            currentCompetition.onCompetitionReset -= OnCompetitionReset;
            currentCompetition.onRivalFound -= OnRivalFound;
        }
    }

    public void ShowTutorialOnDemand() {
        tutorial.ShowTutorialOnDemand(0);
    }

    public void ShowPrizes() {
        // Requires currentTrophy, which is set only once the story status has loaded.
        prizesPopup.Show(currentTrophy.WinRewards);
    }

    /// <summary>
    /// Hides the current page and shows the next one, then shows the previous button on any page
    /// but the first and the next button on any page but the last.
    /// </summary>
    public void OnNextButtonClicked() {
        if(currentPage < chapterGOList.Length) {
            chapterGOList[currentPage].SetActive(false);
            currentPage++;
            chapterGOList[currentPage].SetActive(true);
            prevPageButton.SetActive(currentPage != 0);
            nextPageButton.SetActive(currentPage != chapterGOList.Length - 1);
        }
    }

    public void OnPreviousButtonClicked() {
        if (currentPage > 0) {
            chapterGOList[currentPage].SetActive(false);
            currentPage--;
            chapterGOList[currentPage].SetActive(true);
            prevPageButton.SetActive(currentPage != 0);
            nextPageButton.SetActive(currentPage != chapterGOList.Length - 1);
        }
    }

    public void PlayTutorialTrophyClickSound() {
        AudioManager.Instance.PlayOpenTrophy();
    }

    /// <summary>
    /// Uses the panel chosen by InitTrophyInfo, so it relies on the story status having loaded. The
    /// opening sound is skipped when SetStoryInfo calls this automatically after a match.
    /// </summary>
    private void OnTrophyClicked() {
        chaptersHolder.SetActive(false);
        if(!InfoStorageManager.Instance.ReturningFromMatch) {
            AudioManager.Instance.PlayOpenTrophy();
        }
        currentCompetition.Show();
    }

    private void InitTrophyInfo() {
        switch (currentTrophy.Type) {
            case StoryTrophyInfo.competition_type.three_teams:
                currentCompetition = threeTeamsPanel;
                break;
            case StoryTrophyInfo.competition_type.league:
                currentCompetition = leaguePanel;
                break;
            case StoryTrophyInfo.competition_type.cup:
                currentCompetition = cupPanel;
                break;
            case StoryTrophyInfo.competition_type.two_match_cup:
                currentCompetition = twoMatchesCupPanel;
                break;
        }
        // The handlers are added on every call, including after each reset. Any earlier
        // subscription on the same panel is removed first, so it is subscribed only once.
        currentCompetition.onCompetitionClose -= OnCompetitionClosed;
        currentCompetition.onCompetitionReset -= OnCompetitionReset;
        currentCompetition.onRivalFound -= OnRivalFound;
        currentCompetition.onCompetitionClose += OnCompetitionClosed;
        currentCompetition.onCompetitionReset += OnCompetitionReset;
        currentCompetition.onRivalFound += OnRivalFound;
        // The chapter reward is passed only when the chapter is over; otherwise the panel gets
        // null and level -1.
        currentCompetition.Init(currentTrophy, currentChapter.Name1Line, competitionStatus, isTrophyOver, isTrophyWon, isChapterOver ? currentChapter.PlayerReward : null, isChapterOver ? currentChapter.PlayerRewardLevel : -1, currentChapter.LoreMessage);
    }

    private void SetChapters() {
        for (int i = 0; i < chaptersList.Length; i++) {
            chaptersList[i].Hide();
        } 
    }

    /// <summary>
    /// On success the data must hold the story state under "normal"; on failure the payload goes to
    /// ErrorHandler as a dictionary, or as null if it is not one.
    /// </summary>
    private void OnGetStoryStatusDone(bool ok, object data) {
        if(ok) {
            Dictionary<string, object> info = (Dictionary<string, object>)data;
            Dictionary<string, object> storyStatus = (Dictionary<string, object>)info["normal"];
            SetStoryInfo(storyStatus);
            // Tutorial step 3 is shown after the screen is set up, and its completion callback
            // starts the tutorial match.
            tutorial.ShowTutorialForced(3, () => {
                TutorialMatch();
            });
        }else {
            Dictionary<string, object> gsError = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, gsError);
        }
    }

    private void SetStoryInfo(Dictionary<string, object> info) {
        SetChapters();
        int storyLevel = System.Convert.ToInt32(info["level"]);
        // Example: level 2 with five chapters marks 0 and 1 completed and 3 and 4 blocked, and
        // leaves chapter 2 to Show below; it also becomes the open page.
        for (int i = 0; i < storyLevel; i++) {
            chaptersList[i].SetChaptersCompleted();
        }
        for (int i = storyLevel + 1; i < chaptersList.Length; i++) {
            chaptersList[i].SetChaptersBlocked();
        }
        Dictionary<string, object> progressInfo = (Dictionary<string, object>)info["phase"];
        // "progress" is the index of the current trophy inside the chapter's TrophiesList.
        int trophyIndex = System.Convert.ToInt32(progressInfo["progress"]);
        currentPage = storyLevel;
        chapterGOList[currentPage].SetActive(true);
        prevPageButton.SetActive(currentPage != 0);
        nextPageButton.SetActive(currentPage != chapterGOList.Length - 1);

        competitionStatus = (Dictionary<string, object>)progressInfo["state"];
        currentChapter = CacheBehaviour.Instance.StoryChapters[storyLevel];
        currentTrophy = currentChapter.TrophiesList[trophyIndex];
        chaptersList[storyLevel].Show(currentChapter, trophyIndex);
        
        // "end" holds a string only once the trophy is finished, and "win" means it was won.
        // isTrophyWon is cleared otherwise, so after a reset it does not keep an earlier value.
        isTrophyOver = progressInfo["end"] != null && progressInfo["end"].GetType() == typeof(string);
        if(isTrophyOver) {
            isTrophyWon = ((string)progressInfo["end"]).Equals("win");
        } else {
            isTrophyWon = false;
        }
        // A chapter is over only when its last trophy has been won; losing the last trophy or
        // winning an earlier one leaves it open.
        isChapterOver = isTrophyWon && currentTrophy == currentChapter.TrophiesList[currentChapter.TrophiesList.Count - 1];

        InitTrophyInfo();
        // Coming back from a match opens the trophy panel directly; the flag is cleared afterwards
        // so a later reset does not reopen it.
        if(InfoStorageManager.Instance.ReturningFromMatch) {
            OnTrophyClicked();
            InfoStorageManager.Instance.ReturningFromMatch = false;
        }
        LoadingPopupBehaviour.Instance.Hide(false);
    }
    private void OnRivalFound(UserStory rival) {
        tutorialRival = rival;
    }
    private void TutorialMatch() {
        GameInfoStore storyMatchInfo = new GameInfoStore();
        // Uses whatever rival onRivalFound last delivered. If fetching user info fails, the player
        // goes to the start scene once the tutorial is finished, and to the login scene otherwise.
        storyMatchInfo.FetchUserInfo(()=> {
            storyMatchInfo.SetRivalInfoStory(tutorialRival);
            InfoStorageManager.Instance.StoredMatchInfo = storyMatchInfo;
            ScenesManagerBehaviour.Instance.GoToPreGameScene();
        }, ()=> {
            if (Account.Instance.IsTutorialFinished) {
                ScenesManagerBehaviour.Instance.GoToStartScene();
            } else {
                ScenesManagerBehaviour.Instance.GoToLoginScene();
            }
        });
    }
    /// <summary>
    /// storyInfo must have the same shape as the "normal" status, since it goes through
    /// SetStoryInfo, which chooses and subscribes the panel again.
    /// </summary>
    private void OnCompetitionReset(Dictionary<string, object> storyInfo) {
        currentCompetition.Hide();
        SetStoryInfo(storyInfo);
        chaptersHolder.SetActive(true);
        LoadingPopupBehaviour.Instance.Hide(false);
    }
    private void OnCompetitionClosed() {
        chaptersHolder.SetActive(true);
    }
}

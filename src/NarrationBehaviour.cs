/*
 * Plays the stored match's events one every commentTime seconds, moving the scoreboard's minute
 * and a running goal count, then sets the server's final score and the result. StartNarration must
 * run first: it finds the sibling Scoreboard, takes the events from InfoStorageManager and resets
 * the counters. Skip stops the coroutine and shows the remaining events at once, sharing nextEvent
 * with it so none is shown twice. Continue does nothing until finished is set, then fades out to
 * the post-game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the stored match event by event, keeping the scoreboard's minute and score, then shows
/// the result. Skip jumps to the end; continue leaves for the post-game.
/// </summary>
public class NarrationBehaviour : MonoBehaviour
{
    [SerializeField]
    Text commentText;
    [SerializeField]
    float commentTime = 1.5f;
    [SerializeField]
    float fadeTime = 0.5f;

    ScoreboardBehaviour scoreboard;
    GameInfoStore matchInfo;
    List<GameInfoEvent> events;
    /// <summary>
    /// Index of the next event to show; both the coroutine and skip advance it.
    /// </summary>
    int nextEvent;
    int team1Goals;
    int team2Goals;
    bool finished;

    public void StartNarration()
    {
        // The scoreboard sits beside the narration, under the game manager.
        scoreboard = transform.parent.FindChild("Scoreboard").GetComponent<ScoreboardBehaviour>();
        matchInfo = InfoStorageManager.Instance.StoredMatchInfo;
        events = matchInfo.GameEventsList;
        nextEvent = 0;
        team1Goals = 0;
        team2Goals = 0;
        finished = false;

        scoreboard.SetScore(0, 0);
        GameManager.Instance.skipButton.SetActive(true);
        GameManager.Instance.continueButton.SetActive(false);

        StartCoroutine(Narrate());
    }

    public void OnSkipButtonClicked()
    {
        // Before StartNarration events is null, and after the end a skip would run EndNarration
        // again.
        if (events == null || finished)
        {
            return;
        }

        // The coroutine is stopped first so it cannot show an event again or end the narration a
        // second time.
        StopAllCoroutines();
        while (nextEvent < events.Count)
        {
            ShowEvent(events[nextEvent++]);
        }
        EndNarration();
    }

    public void OnContinueButtonClicked()
    {
        if (finished)
        {
            GameManager.Instance.HideAfterGame();
            GameManager.Instance.ExitElementsAnim();
            // GoToPostGameScene is passed as the fade's callback rather than called here.
            GameManager.Instance.FadeToBlack(fadeTime, () => ScenesManagerBehaviour.Instance.GoToPostGameScene());
        }
    }

    IEnumerator Narrate()
    {
        while (nextEvent < events.Count)
        {
            ShowEvent(events[nextEvent++]);
            // The last event also waits commentTime before the result shows.
            yield return new WaitForSeconds(commentTime);
        }
        EndNarration();
    }

    void ShowEvent(GameInfoEvent gameEvent)
    {
        scoreboard.Minute = gameEvent.Minute;

        switch (gameEvent.Special)
        {
            case GameInfoEvent.EventSpecial.GOAL:
                AddGoal(gameEvent.Team);
                break;
            case GameInfoEvent.EventSpecial.OWNGOAL:
                // An own goal counts for the rival of the team in the event, e.g. an own goal by
                // TEAM1 adds to team2Goals.
                AddGoal(GameInfoEvent.GetRivalTeam(gameEvent.Team));
                break;
            case GameInfoEvent.EventSpecial.SECONDHALF:
                GameManager.Instance.SetHalfTimeScoreboard();
                break;
        }

        // "-1" marks an event with no comment of its own: the last one stays.
        if (gameEvent.CommentText != "-1")
        {
            commentText.text = gameEvent.CommentText;
        }
    }

    void AddGoal(GameInfoEvent.Team_t team)
    {
        // Any team other than TEAM1 counts as team 2.
        if (team == GameInfoEvent.Team_t.TEAM1)
        {
            team1Goals++;
        }
        else
        {
            team2Goals++;
        }
        scoreboard.SetScore(team1Goals, team2Goals);
    }

    void EndNarration()
    {
        finished = true;

        // The server's score is the one that counts.
        scoreboard.SetScore(matchInfo.GoalsT1, matchInfo.GoalsT2);
        // MatchResult gets the two final goal counts in team order.
        scoreboard.ShowResult(GameManager.Instance.MatchResult(new int[] { matchInfo.GoalsT1, matchInfo.GoalsT2 }));

        GameManager.Instance.skipButton.SetActive(false);
        GameManager.Instance.continueButton.SetActive(true);
    }
}

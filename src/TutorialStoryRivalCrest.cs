/*
 * Each time it is enabled, fills a tutorial page with the crest and team name of the cached story
 * team whose key is rivalId.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStoryRivalCrest : MonoBehaviour {

    [SerializeField]
    private string rivalId;

    [SerializeField]
    private CrestVisualBehaviour rivalCrest;

    [SerializeField]
    private Text teamNameLabel;

    private void OnEnable()
    {
        UserStory rivalStoryTeam = CacheBehaviour.Instance.StoryTeams[rivalId];
        rivalCrest.DrawCrest(rivalStoryTeam.Crest);
        teamNameLabel.text = rivalStoryTeam.TeamName;
    }
}

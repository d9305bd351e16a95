/// <summary>
/// Resolves two team ids into the home and away teams of a league match. An id missing from the
/// cached story teams is taken to be the player: that side becomes Account.Instance.UserMe and the
/// match is marked as the player's. Home is checked first, so if neither id is cached, the home
/// side becomes the player.
/// </summary>
public class StoryLeagueMatch
{
    public StoryLeagueMatch(string idHome, string idAway)
    {
        if (!CacheBehaviour.Instance.StoryTeams.ContainsKey(idHome))
        {
            IsPlayerMatch = true;
            TeamHome = Account.Instance.UserMe;
            TeamAway = CacheBehaviour.Instance.StoryTeams[idAway];
        }
        else if (!CacheBehaviour.Instance.StoryTeams.ContainsKey(idAway))
        {
            IsPlayerMatch = true;
            TeamHome = CacheBehaviour.Instance.StoryTeams[idHome];
            TeamAway = Account.Instance.UserMe;
        }
        else
        {
            IsPlayerMatch = false;
            TeamHome = CacheBehaviour.Instance.StoryTeams[idHome];
            TeamAway = CacheBehaviour.Instance.StoryTeams[idAway];
        }
    }

    public UserBase TeamHome { get; private set; }

    public UserBase TeamAway { get; private set; }

    public bool IsPlayerMatch { get; private set; }
}

/*
 * Turns one story fixture dictionary into home and away teams plus a one-entry result, using a
 * different key layout per competition type. Three-team entries mark the player's fixture with
 * "idBot", and league entries with an id that CacheBehaviour.StoryTeams lacks. The player's side
 * becomes Account.Instance.UserMe and every other side a cached story team. StoryMatchResult turns
 * goal counts into display strings and a home, away or tie outcome, or "-" for an unplayed match.
 */
using System.Collections.Generic;
using GameSparks.Core;

public class StoryMatch {

    public StoryMatch(Dictionary<string, object> info, StoryTrophyInfo.competition_type type) {
        // Only three_teams and league are handled; for any other type no setter runs, so Result,
        // HomeTeam and AwayTeam stay null.
        switch (type) {
            case StoryTrophyInfo.competition_type.three_teams:
                SetThreeTeamsMatch(info);
                break;
            case StoryTrophyInfo.competition_type.league:
                SetLeagueMatch(info);
                break;
        }
    }

    public UserBase HomeTeam { get; protected set; }
    public UserBase AwayTeam { get; protected set; }
    public StoryMatchResult[] Result { get; set; }
    public bool IsPlayerMatch { get; protected set; }

    private void SetThreeTeamsMatch(Dictionary<string, object> info) {
        // The "result" key must exist; the match counts as played only when its value is a list,
        // so null or any other value yields an unplayed result.
        bool matchPlayed = info["result"] != null && info["result"].GetType() == typeof(List<object>);
        // A single-entry array, so the scoreboard fills one StoryScoreboardBehaviour per match.
        Result = new StoryMatchResult[1];
        if (matchPlayed) {
            List<object> matchResultRaw = (List<object>)info["result"];
            int goalsUser1 = System.Convert.ToInt32(matchResultRaw[0]);
            int goalsUser2 = System.Convert.ToInt32(matchResultRaw[1]);
            Result[0] = new StoryMatchResult(goalsUser1, goalsUser2);
        } else {
            Result[0] = new StoryMatchResult();
        }
        // The presence of "idBot" alone marks the player's fixture, with the player at home
        // against that team; otherwise "idBot1" and "idBot2" name both sides.
        IsPlayerMatch = info.ContainsKey("idBot");
        if (IsPlayerMatch) {
            HomeTeam = Account.Instance.UserMe;
            string idBot = (string)info["idBot"];
            AwayTeam = CacheBehaviour.Instance.StoryTeams[idBot];
        } else {
            string idBot1 = (string)info["idBot1"];
            HomeTeam = CacheBehaviour.Instance.StoryTeams[idBot1];
            string idBot2 = (string)info["idBot2"];
            AwayTeam = CacheBehaviour.Instance.StoryTeams[idBot2];
        }
    }
    private void SetLeagueMatch(Dictionary<string, object> info) {
        Result = new StoryMatchResult[1];
        // Unlike the three-team layout, the mere presence of "result" counts as played here, and
        // its value must then be a list of at least two numbers.
        bool matchPlayed = info.ContainsKey("result");
        if(matchPlayed) {
            List<object> matchResultRaw = (List<object>)info["result"];
            int goalsUser1 = System.Convert.ToInt32(matchResultRaw[0]);
            int goalsUser2 = System.Convert.ToInt32(matchResultRaw[1]);
            Result[0] = new StoryMatchResult(goalsUser1, goalsUser2);
        } else {
            Result[0] = new StoryMatchResult();
        }
        string idUser1 = (string)info["idUser1"];
        string idUser2 = (string)info["idUser2"];

        // An id missing from StoryTeams is taken as the player's own. Example: idUser1 absent and
        // idUser2 cached gives home UserMe and away StoryTeams[idUser2]; if both are absent, the
        // first branch runs and the lookup of idUser2 throws KeyNotFoundException.
        bool user1IsBot = !CacheBehaviour.Instance.StoryTeams.ContainsKey(idUser1);
        bool user2IsBot = !CacheBehaviour.Instance.StoryTeams.ContainsKey(idUser2);
        IsPlayerMatch = user1IsBot || user2IsBot;
        if(user1IsBot) {
            HomeTeam = Account.Instance.UserMe;
            AwayTeam = CacheBehaviour.Instance.StoryTeams[idUser2];
        } else if(user2IsBot) {
            HomeTeam = CacheBehaviour.Instance.StoryTeams[idUser1];
            AwayTeam = Account.Instance.UserMe;
        }else {
            HomeTeam = CacheBehaviour.Instance.StoryTeams[idUser1];
            AwayTeam = CacheBehaviour.Instance.StoryTeams[idUser2];
        }
    }

    public class StoryMatchResult {

        public StoryMatchResult(int homeGoals, int awayGoals, bool homeWonByPenalties = false, bool awayWonByPenalties = false) {
            SetResult(homeGoals, awayGoals, homeWonByPenalties, awayWonByPenalties);
        }

        public StoryMatchResult() {
            HomeGoals = "-";
            AwayGoals = "-";
            MatchResult = Enums.match_result.not_played;
        }

        public string HomeGoals { get; private set; }
        public string AwayGoals { get; private set; }
        public Enums.match_result MatchResult { get; private set; }
        public bool HomeWonByPenalties { get; private set; }
        public bool AwayWonByPenalties { get; private set; }
    
        public void SetResult(int homeGoals, int awayGoals, bool homeWonByPenalties, bool awayWonByPenalties) {
            HomeGoals = homeGoals.ToString();
            AwayGoals = awayGoals.ToString();
            // Example: 2 and 1 give "2", "1" and home_wins; 1 and 1 give tie.
            if(homeGoals > awayGoals) {
                MatchResult = Enums.match_result.home_wins;
            }else if(homeGoals < awayGoals) {
                MatchResult = Enums.match_result.away_wins;
            } else {
                MatchResult = Enums.match_result.tie;
            }
            // StoryMatch passes only goals, so these flags stay false for its results.
            HomeWonByPenalties = homeWonByPenalties;
            AwayWonByPenalties = awayWonByPenalties;
        }
    }
}

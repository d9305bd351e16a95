/*
 * Turns one match entry of the competition status into display data: team names and crests, leg
 * scores, scheduling state and the round's winner. The constructor chooses two-leg parsing
 * (SetTwoMatchCup, used by the bracket) or single-match parsing (SetCupMatch, used by the
 * match-day view). Both fill Result and then call SetHomeAway, which sets State, the teams,
 * IsPlayerMatch, CurrentPhase and RoundResult. The user's side is recognised by comparing idUser1
 * and idUser2 with Account.Instance.Id, and it is built from the account's own team name and crest
 * rather than from the entry.
 */
using System.Collections.Generic;
using System;

public class SuperCupMatchInfo
{
    #region STRUCTS_ENUMS

    /// <summary>
    /// A side of a match. It is either the current account's team (parameterless constructor) or
    /// another team built from a name and a crest dictionary.
    /// </summary>
    public class SuperCupTeam
    {
        public bool IsUser { get; private set; }
        public string TeamName { get; private set; }
        public Crest Crest { get; private set; }

        public SuperCupTeam()
        {
            IsUser    = true;
            TeamName  = Account.Instance.TeamName;
            Crest     = Account.Instance.Crest;
        }

        /// <summary>
        /// A non-null crest that is not a Dictionary&lt;string, object&gt; makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public SuperCupTeam(string teamName, object crest)
        {
            IsUser    = false;
            TeamName  = teamName;
            var _crest = (Dictionary<string, object>)crest;
            Crest      = new Crest(_crest);
        }
    }

    public enum cup_match_state
    {
        played,
        all_scheduled,
        home_scheduled,
        away_scheduled,
        not_scheduled
    } //played -> the match has been played, all_scheduled -> both teams are known

    /// <summary>
    /// Set only by SetHomeAway; undecided means no winner could be read from the entry.
    /// </summary>
    public enum round_result_t
    {
        undecided,
        home_won,
        away_won
    }

    #endregion

    #region PROPERTIES

    public SuperCupMatchInfo.SuperCupTeam HomeTeam { get; protected set; }

    public SuperCupMatchInfo.SuperCupTeam AwayTeam { get; protected set; }

    /// <summary>
    /// Holds two entries after two-leg parsing and one after single-match parsing; a leg without
    /// scores holds a default CupMatchResult.
    /// </summary>
    public SuperCupUserRoundInfo.CupMatchResult[] Result { get; set; }

    public bool IsPlayerMatch { get; protected set; }

    /// <summary>
    /// The index passed in by the caller: a bracket round index or a position in the reversed
    /// match-day list.
    /// </summary>
    public int CurrentPhase { get; private set; }

    public cup_match_state State { get; private set; }

    /// <summary>
    /// Only SetCupMatch sets this. It stays false when "home" is absent or true.
    /// </summary>
    public bool IsReturnMatch { get; private set; }

    public round_result_t RoundResult { get; protected set; }

    #endregion

    #region CONSTRUCTOR

    public SuperCupMatchInfo(Dictionary<string, object> info, int phase, bool isTwoMatches)
    {
        if (isTwoMatches)
        {
            SetTwoMatchCup(info, phase);
        }
        else
        {
            SetCupMatch(info, phase);
        }
    }

    #endregion

    #region METHODS

    private void SetTwoMatchCup(Dictionary<string, object> info, int phase)
    {
        // A leg counts as scored only when its value is a List<object>; null or any other type
        // leaves that leg at its default result. The keys themselves must exist, since the
        // Dictionary indexer throws KeyNotFoundException for a missing key.
        List<object> match1  = info["match1"] != null && info["match1"].GetType() == typeof(List<object>)
                               ? (List<object>)info["match1"] : null;
        List<object> match2  = info["match2"] != null && info["match2"].GetType() == typeof(List<object>)
                               ? (List<object>)info["match2"] : null;

        Result = new SuperCupUserRoundInfo.CupMatchResult[2];
        if (match1 != null)
        {
            // Entries are read as [home score, away score]. Convert.ToInt32 accepts boxed long or
            // double as well as int.
            int localScore      = Convert.ToInt32(match1[0]);
            int awayScore       = Convert.ToInt32(match1[1]);
            Result[0]           = new SuperCupUserRoundInfo.CupMatchResult(localScore, awayScore, false, false);
        }
        else
        {
            Result[0]           = new SuperCupUserRoundInfo.CupMatchResult();
        }

        if (match2 != null)
        {
            int localScore      = Convert.ToInt32(match2[0]);
            int awayScore       = Convert.ToInt32(match2[1]);
            // "penalties" is read only when match2 has scores, and it must then be present as a
            // boxed bool.
            bool penalties      = (bool)info["penalties"];
            bool winnerHome     = false;
            bool winnerAway     = false;
            if (penalties)
            {
                // The winner is compared with idUser1. Example: win "a" and idUser1 "a" give
                // winnerHome true and winnerAway false, and any other id gives the reverse.
                string winner   = (string)info["win"];
                winnerHome      = winner.Equals((string)info["idUser1"]);
                winnerAway      = !winnerHome;
            }

            // match2's two values are passed in the opposite order to match1's.
            Result[1]           = new SuperCupUserRoundInfo.CupMatchResult(awayScore, localScore, winnerHome, winnerAway);
        }
        else
        {
            Result[1]           = new SuperCupUserRoundInfo.CupMatchResult();
        }

        SetHomeAway(info, phase);
    }

    private void SetCupMatch(Dictionary<string, object> info, int phase)
    {
        List<object> match1  = info["match1"] != null && info["match1"].GetType() == typeof(List<object>)
                               ? (List<object>)info["match1"] : null;

        Result = new SuperCupUserRoundInfo.CupMatchResult[1];
        if (info.ContainsKey("home"))
        {
            // "home" set to false marks this match as the return leg.
            IsReturnMatch = !(bool)info["home"];
        }

        if (match1 != null)
        {
            int localScore = Convert.ToInt32(match1[0]);
            int awayScore  = Convert.ToInt32(match1[1]);
            Result[0]      = new SuperCupUserRoundInfo.CupMatchResult(localScore, awayScore, false, false);
        }
        else
        {
            Result[0]      = new SuperCupUserRoundInfo.CupMatchResult();
        }

        SetHomeAway(info, phase);
    }

    private void SetHomeAway(Dictionary<string, object> info, int phase)
    {
        string teamName1, teamName2;
        object crestUser1, crestUser2;

        // played1 must be a boxed bool. When it is true, the names and crests are read as they
        // stand, with no type checks.
        bool played1  = (bool)info["played1"];
        if (played1)
        {
            State      = cup_match_state.played;
            crestUser1 = info["crestUser1"];
            teamName1  = (string)info["nameUser1"];
            crestUser2 = info["crestUser2"];
            teamName2  = (string)info["nameUser2"];
        }
        else
        {
            Dictionary<string, object> _crestUser1 = null;
            // The flag is true only when the crest is a Dictionary<string, object>, so a null or
            // differently typed crest counts as an unknown team.
            bool _crestUserNull                    = info["crestUser1"] != null &&
                                                     info["crestUser1"].GetType() == typeof(Dictionary<string, object>);
            if (_crestUserNull)
            {
                _crestUser1 = (Dictionary<string, object>)info["crestUser1"];
            }

            Dictionary<string, object> _crestUser2 = null;
            _crestUserNull                         = info["crestUser2"] != null &&
                                                     info["crestUser2"].GetType() == typeof(Dictionary<string, object>);
            if (_crestUserNull)
            {
                _crestUser2 = (Dictionary<string, object>)info["crestUser2"];
            }

            if (_crestUser1 == null && _crestUser2 == null) //Mathc is not scheduled
            {
                crestUser2 = null;
                crestUser1 = null;
                teamName1  = teamName2 = string.Empty;
                State      = cup_match_state.not_scheduled;
            }
            else if (_crestUser2 == null) //Home team is scheduled
            {
                crestUser1 = _crestUser1;
                teamName1  = (string)info["nameUser1"];
                teamName2  = string.Empty;
                crestUser2 = null;
                State      = cup_match_state.home_scheduled;
            }
            else if (_crestUser1 == null) //Away team is scheduled
            {
                teamName1  = string.Empty;
                crestUser1 = null;
                crestUser2 = _crestUser2;
                teamName2  = (string)info["nameUser2"];
                State      = cup_match_state.away_scheduled;
            }
            else //Both teams are scheduled
            {
                crestUser1 = _crestUser1;
                teamName1  = (string)info["nameUser1"];
                crestUser2 = _crestUser2;
                teamName2  = (string)info["nameUser2"];
                State      = cup_match_state.all_scheduled;
            }
        }

        // An id that is null or not a string becomes an empty string, but both keys must still
        // exist.
        string idUser1 = info["idUser1"] != null && info["idUser1"].GetType() == typeof(string) ? (string)info["idUser1"] : string.Empty;
        string idUser2 = info["idUser2"] != null && info["idUser2"].GetType() == typeof(string) ? (string)info["idUser2"] : string.Empty;
        switch (State)
        {
            case cup_match_state.played:
            case cup_match_state.all_scheduled:
                // If both ids equal the account id, only the user1 branch runs: the home side
                // becomes the account team and the away side is built from the entry.
                bool user1 = idUser1.Equals(Account.Instance.Id);
                bool user2 = idUser2.Equals(Account.Instance.Id);
                IsPlayerMatch = user1 || user2;

                if (user1)
                {
                    HomeTeam = new SuperCupTeam();
                    AwayTeam = new SuperCupTeam(teamName2, crestUser2);
                }
                else if (user2)
                {
                    HomeTeam = new SuperCupTeam(teamName1, crestUser1);
                    AwayTeam = new SuperCupTeam();
                }
                else
                {
                    HomeTeam = new SuperCupTeam(teamName1, crestUser1);
                    AwayTeam = new SuperCupTeam(teamName2, crestUser2);
                }
                break;

            case cup_match_state.home_scheduled:
                user1         = idUser1.Equals(Account.Instance.Id);
                IsPlayerMatch = user1;

                // Only the home side is known, so AwayTeam is null and callers must handle a
                // missing team.
                HomeTeam = user1 ? new SuperCupTeam() : new SuperCupTeam(teamName1, crestUser1);
                AwayTeam = null;
                break;

            case cup_match_state.away_scheduled:
                user2         = idUser2.Equals(Account.Instance.Id);
                IsPlayerMatch = user2;

                // Mirror of the home_scheduled case: only the away side is set, and HomeTeam is
                // null.
                AwayTeam = user2 ? AwayTeam = new SuperCupTeam() : new SuperCupTeam(teamName2, crestUser2);
                HomeTeam = null;
                break;

            case cup_match_state.not_scheduled:
                HomeTeam      = null;
                AwayTeam      = null;
                IsPlayerMatch = false;
                break;
        }

        CurrentPhase = phase;

        // The round winner is taken from "win" if that key exists, otherwise from a played first
        // leg, otherwise it is undecided. A "win" key holding null or a non-string also gives
        // undecided.
        if (info.ContainsKey("win"))
        {
            bool win = info["win"] != null && info["win"].GetType() == typeof(string);
            if (win)
            {
                string winner = (string)info["win"];
                // Any string other than idUser1 yields away_won.
                RoundResult   = winner.Equals(idUser1) ? round_result_t.home_won : round_result_t.away_won;
            }
            else
            {
                RoundResult = round_result_t.undecided;
            }
        }
        else if (State == cup_match_state.played)
        {
            // Only the first leg is consulted here: home_won maps to home_won and every other
            // result maps to away_won.
            RoundResult = Result[0].MatchResult == Enums.match_result.home_won ? round_result_t.home_won : round_result_t.away_won;
        }
        else
        {
            RoundResult = round_result_t.undecided;
        }
    }

    #endregion
}

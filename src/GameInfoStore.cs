/*
 * Collects the data for one match screen: the user's team, the rival, the parsed event list, the
 * score, prizes, competition and rewards. FetchGameEvents turns raw dictionaries into
 * GameInfoEvent objects. FetchUserInfo requests the lineup from the backend, fills the user fields
 * from Account, and registers this instance as InfoStorageManager.Instance.StoredMatchInfo, where
 * GameManager.Start reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameInfoStore  {

    public bool UserHome { get; private set; }
    /// <summary>
    /// Filled by either SetRivalInfo or SetRivalInfoStory. GameManager reads its Crest, TeamName,
    /// TeamRate and Tactic.
    /// </summary>
    public UserBase Rival;
    public Crest UserCrest { get; private set; }
    public string UserTeamName { get; private set; }
    public string UserFormation { get; private set; }
    public int UserTeamValue { get; private set; }
    public int UserLevel { get; private set; }
    public int UserTactic { get; set; }
    public List<Player> UserLineUp { get; private set; }
    public List<GameInfoEvent> GameEventsList { get; private set; }
    public int PrizeCredits { get; private set; }
    public int PrizeXp { get; private set; }
    public int PrizePoints { get; private set; }
    public List<object> LevelUps { get; private set; }
    public int Stadium { get; private set; }
    public Dictionary<string, object> Competition { get; private set; }
    public int GoalsT1 { get; private set; }
    public int GoalsT2 { get; private set; }
    public bool Won { get; set; }
    public List<object> RewardsInfo { get; set; }
    public string CupMatchId;
    public List<string> Players { get; set; }
    public bool HasSanctioned { get; set; }
    public bool HasInjured { get; set; }

    public GameInfoStore()
    {
        // The user starts out as the home side, and no member of this class changes it afterwards.
        UserHome = true;
    }


    /// <summary>
    /// Each call replaces the event list rather than appending to it. Every event dictionary must
    /// contain all the keys read below.
    /// </summary>
    public void FetchGameEvents(List<object> events, int goalsT1, int goalsT2)
    {
        GameEventsList = new List<GameInfoEvent>();

        for (int i = 0; i < events.Count; ++i)
        {
            Dictionary<string, object> comment = events[i] as Dictionary<string, object>;

            // "Equipo" is cast straight to Team_t, so values other than 1 and 2 become unnamed
            // members.
            GameInfoEvent.Team_t team = (GameInfoEvent.Team_t)Convert.ToInt32(comment["Equipo"]);
            int possession = Convert.ToInt32(comment["Posesion"]);
            int minute = Convert.ToInt32(comment["Minuto"]);
            int special = Convert.ToInt32(comment["Especial"]);
            int position = Convert.ToInt32(comment["Posicion"]);
            int ball = Convert.ToInt32(comment["Ball"]);

            // "Texto" must be a dictionary whose "Id" is a string.
            Dictionary<string, object> commentText = comment["Texto"] as Dictionary<string, object>;
            string commentId = (string)commentText["Id"];
            // Param1 and Param2 must be present as keys. A null or non-string value becomes an
            // empty string.
            string commentParam1 = ((commentText["Param1"] != null) && (commentText["Param1"].GetType() == typeof(string))) ? (string)commentText["Param1"] : string.Empty;
            string commentParam2 = ((commentText["Param2"] != null) && (commentText["Param2"].GetType() == typeof(string))) ? (string)commentText["Param2"] : string.Empty;

            string[] commentArray = new string[] { commentId, commentParam1, commentParam2 };
            // "Posicion" becomes the event's ball position and "Ball" becomes its ball row.
            GameInfoEvent gameInfoEvent = new GameInfoEvent(commentArray, team, possession, minute, special, position, ball);

            GameEventsList.Add(gameInfoEvent);
        }

        // The score is stored only after all events parsed. A failure partway leaves a partial
        // list and the old goals.
        GoalsT1 = goalsT1;
        GoalsT2 = goalsT2;

    }


    public void GetPrizes(Dictionary<string, object> prize)
    {
        PrizeCredits = Convert.ToInt32(prize["Credits"]);
        PrizeXp = Convert.ToInt32(prize["Experience"]);
        // "Credits" and "Experience" are required. "Points" is optional and defaults to 0.
        PrizePoints = (prize.ContainsKey("Points"))? Convert.ToInt32(prize["Points"]) : 0;
    }


    public void SetCompetitionInfo(Dictionary<string,object> competition, int stadium)
    {
        Competition = competition;
        Stadium = stadium;
    }

    public void SetLevelUps(List<object> levelUps)
    {
        LevelUps = levelUps;
    }

    /// <summary>
    /// The result comes asynchronously through the BackendRequests callback, not when this method
    /// returns.
    /// </summary>
    public void FetchUserInfo(Action onUserInfoFetch, Action onUserInfoFailed)
    {
        BackendRequests.GetLineup((bool ok, object result) =>
            {
                if (ok)
                {
                    // The reply must hold "lineUp", "formation", "state" and "stateTrainings".
                    Dictionary<string, object> data = result as Dictionary<string, object>;

                    List<Player> lineup = CreateLineup(data["lineUp"] as List<object>);
                    string formation = data["formation"] as string;

                    Dictionary<string, object> state = (Dictionary<string, object>)data["state"];
                    // Account state is updated before the user fields are copied from Account, so
                    // they reflect this reply.
                    Account.Instance.State.SetStateInfo(state);

                    Dictionary<string, object> trainings = (Dictionary<string, object>)data["stateTrainings"];
                    Account.Instance.StateTrainings.SetStateInfo(trainings);

                    UserTeamName = Account.Instance.TeamName;
                    UserFormation = formation;
                    UserCrest = Account.Instance.Crest;
                    UserTeamValue = Account.Instance.TeamRate;
                    UserLevel = Account.Instance.Level;
                    UserTactic = Account.Instance.Tactic;
                    UserLineUp = lineup;

                    // The success callback runs before this instance is stored as StoredMatchInfo,
                    // so code inside it still sees the previous stored value.
                    if (onUserInfoFetch != null)
                    {
                        onUserInfoFetch();
                    }

                    InfoStorageManager.Instance.StoredMatchInfo = this;
                }
                else
                {
                // Failure is handed to ErrorHandler with a callback that runs onUserInfoFailed if
                // one was given.
                ErrorHandler.Instance.ServerError(0, null,
                () =>
                {
                if (onUserInfoFailed != null)
                {
                        onUserInfoFailed();
                }
                }, ErrorHandler.auth_type.none);
            }
            }
        );
    }

    public void SetRivalInfo(UserOther rival)
    {
        Rival = rival;
    }
    public void SetRivalInfoStory(UserStory rival)
    {
        Rival = rival;
    }

    public void SetCupMatchId(string cupMatchId)
    {
        CupMatchId = cupMatchId;
    }

    public void SetRewardsInfo(List<object> rewardsInfo)
    {
        RewardsInfo = rewardsInfo;
    }



    /// <summary>
    /// Keeps the raw order. Each entry needs a string "idCard" and a "level", and the whole entry
    /// is also passed to Condition.
    /// </summary>
    List<Player> CreateLineup(List<object> lineupRaw)
    {
        List<Player> lineup = new List<Player>();

        for (int i = 0; i < lineupRaw.Count; i++)
        {
            Dictionary<string, object> currentObj = (Dictionary<string, object>)lineupRaw[i];

            string cardId = (string)currentObj["idCard"];
            int playerLevel = Convert.ToInt32(currentObj["level"]);

            PlayerCard card = CacheBehaviour.Instance.GetPlayerCard(cardId, playerLevel);

            Condition condition = new Condition(currentObj);
            
            Player player = new Player(card, condition);
            lineup.Add(player);
        }

        return lineup;

    }




}

/*
 * Builds user profiles from a dictionary in layers. UserBase reads crest, team name and team
 * quality; UserExtended adds account counters and the team's formation, lineup, state, trainings
 * and tactic; UserMe and UserOther add their own fields on top. Each constructor runs after its
 * base and continues from the base's RetrievingInfoError, reading keys in a fixed order. After the
 * first missing required key, every read guarded by the flag is skipped and keeps its default, and
 * the flag stays true. Lineup entries become Player objects whose cards come from
 * CacheBehaviour.Instance.
 */
using System.Collections.Generic;
using System;

public abstract class UserBase {

	public Crest Crest { get; set; }
	public string TeamName { get; set; }
	public int TeamRate { get; set; }
    public int Tactic { get; set; }
	
	public int TrainingPoints { get; set; }
	public StateTrainingsInfo StateTrainings { get; set; }
	public bool RetrievingInfoError { get; set; }

	/// <summary>
	/// Parsing goes through GetUserInfo, so a missing key sets RetrievingInfoError instead of
	/// throwing.
	/// </summary>
	public UserBase(Dictionary<string, object> userData) {
		GetUserInfo(userData);
	}

	//Crea un Usuario manualmente. Muchos datos a null
	public UserBase(Crest crest, string teamName, int teamRate) {
		// Only these three values are set, and RetrievingInfoError stays false even though no
		// dictionary was checked.
		Crest = crest;
		TeamName = teamName;
		TeamRate = teamRate;
	}

	private void GetUserInfo(Dictionary<string, object> userData) {
		// A local flag chains the checks in the order crest, teamName, teamQuality. For example,
		// data without crest ends with the flag true, TeamName null and TeamRate 0, even when
		// those two keys exist.
		bool retrieveError = false;
		if (userData.ContainsKey("crest") && !retrieveError) {
            Crest = new Crest((Dictionary<string, object>)userData["crest"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("teamName") && !retrieveError) {
            // A non-string value becomes null instead of throwing, and the key still counts as
            // present.
            TeamName = userData["teamName"] as String;
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("teamQuality") && !retrieveError) {
            TeamRate = Convert.ToInt32(userData["teamQuality"]);
		} else {
			retrieveError = true;
		}

		// Published only at the end. Derived constructors read it as their starting point.
		RetrievingInfoError = retrieveError;
	}
}

/// <summary>
/// Full user profile with account counters and the team's formation, lineup, state, trainings and
/// tactic. Each read is guarded by the same chained flag as the base.
/// </summary>
public class UserExtended : UserBase {
	public string Id { get; set; }
	public string Name { get; set; }
	public int Level { get; set; }
	public int Xp { get; set; }
	public List<Player> Lineup { get; set; }
	public string Formation { get; set; }
	public int Credits { get; set; }
	public int MaxTrainingPoints { get; set; }
	public int Tickets { get; set; }
	public int EnergyDrinks { get; set; }
	public int Achievements { get; set; }
	public int Story { get; set; }
	public int Trophies { get; set; }
	public int Album { get; set; }
	public int WonGames { get; set; }
	public int Games { get; set; }
	public int Rank { get; set; }
	public int CurrentStadium { get; set; }
	public bool HasPackets { get; set; }
	public int CardCredits { get; set; }
	public StatePlayersInfo State { get; set; }

	public UserExtended(Dictionary<string, object> userData) : base(userData) {
		// Starts from the base result, so a failure in crest, team name or quality skips nearly
		// every read below.
		bool retrieveError = RetrievingInfoError;
		// This check alone ignores the flag, so idUser is still read after a base failure. Its
		// absence still sets the flag.
		if (userData.ContainsKey("idUser")) {
            Id = userData["idUser"] as String;
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("publicName") && !retrieveError) {
            Name = userData["publicName"] as String;
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("level") && !retrieveError) {
            // Convert.ToInt32 accepts numbers or numeric text here and below, and a null value
            // gives 0 rather than an error.
            Level = Convert.ToInt32(userData["level"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("experiencePoints") && !retrieveError) {
            Xp = Convert.ToInt32(userData["experiencePoints"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("credits") && !retrieveError) {
            Credits = Convert.ToInt32(userData["credits"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("trainingPoints") && !retrieveError) {
            TrainingPoints = Convert.ToInt32(userData["trainingPoints"]);
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("maxTrainingPoints") && !retrieveError) {
            MaxTrainingPoints = Convert.ToInt32(userData["maxTrainingPoints"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("tickets") && !retrieveError) {
            Tickets = Convert.ToInt32(userData["tickets"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("energyDrinks") && !retrieveError) {
            EnergyDrinks = Convert.ToInt32(userData["energyDrinks"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("achievementPoints") && !retrieveError) {
            Achievements = Convert.ToInt32(userData["achievementPoints"]);
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("legends") && !retrieveError) {
            Story = Convert.ToInt32(userData["legends"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("trophies") && !retrieveError) {
            Trophies = Convert.ToInt32(userData["trophies"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("cardsPlayer") && !retrieveError) {
            Album = Convert.ToInt32(userData["cardsPlayer"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("matchesWon") && !retrieveError) {
            WonGames = Convert.ToInt32(userData["matchesWon"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("matchesPlayed") && !retrieveError) {
            Games = Convert.ToInt32(userData["matchesPlayed"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("stadiumId") && !retrieveError) {
            CurrentStadium = Convert.ToInt32(userData["stadiumId"]);
		} else {
			retrieveError = true;
		}

		// Starts as an empty dictionary, so when team is absent the team lookups below fall into
		// their else branches instead of throwing.
		Dictionary<string, object> team = new Dictionary<string, object>(); 		
		if (userData.ContainsKey("team") && !retrieveError) {
			team = (Dictionary<string, object>)userData["team"];
		} else {
			retrieveError = true;
		}

		// Only reached with a real team dictionary when no earlier key failed. Otherwise the empty
		// placeholder sends this to the else branch.
		if (team.ContainsKey("formation") && !retrieveError) {
			Formation = team["formation"] as String;
		} else {
			retrieveError = true;
		}
		// There is no else branch here, so a missing lineUp key leaves Lineup null without setting
		// the flag. A lineUp key present with a null value does set it.
		if (team.ContainsKey("lineUp") && !retrieveError) {
            if (team["lineUp"] != null) {
                List<object> lineup = team["lineUp"] as List<object>;
                Lineup = CreateLineup(lineup);
            } else {
                retrieveError = true;
            }
		} 

		// state and stateTrainings must be dictionaries. Their key rules follow StatePlayersInfo
		// and StateTrainingsInfo, which throw on a missing inner key rather than setting the flag.
		if (team.ContainsKey("state") && !retrieveError) {
			Dictionary<string, object> state = (Dictionary<string, object>)team["state"];
			State = new StatePlayersInfo(state);
		} else {
			retrieveError = true;
		}

		if (team.ContainsKey("stateTrainings") && !retrieveError) {
			Dictionary<string, object> trainings = (Dictionary<string, object>)team["stateTrainings"];
			StateTrainings = new StateTrainingsInfo(trainings);
		} else {
			retrieveError = true;
		}

		// tacticId is read from the team dictionary, while the reads after it go back to the
		// top-level data.
		if(team.ContainsKey("tacticId") && !retrieveError)
        {
			Tactic = Convert.ToInt32(team["tacticId"]);
        }
        else
        {
            retrieveError = true;
        }
        // Ranking position, packet flag and card credits come from the top-level dictionary, not
        // from team.
        if (userData.ContainsKey("rankingPosition") && !retrieveError) {
			Rank = Convert.ToInt32(userData["rankingPosition"]);
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("hasPackets") && !retrieveError) {
			// hasPackets must be boxed as bool, or the cast throws.
			HasPackets = (bool)userData["hasPackets"];
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("cardCredits") && !retrieveError) {
			CardCredits = Convert.ToInt32(userData["cardCredits"]);
		} else {
			retrieveError = true;
		}

		// Overwrites the base value with the combined result. Since the local flag started from
		// that value, a base failure is never cleared.
		RetrievingInfoError = retrieveError;
	}
		 
	/// <summary>
	/// Each raw entry is one dictionary that holds the card id, an optional level and the condition
	/// fields, so the same dictionary feeds CacheBehaviour.Instance.GetPlayerCard and the Condition
	/// constructor. Entries keep their input order, and an empty list gives an empty lineup.
	/// </summary>
	private List<Player> CreateLineup(List<object> lineupRaw) {
		

		List<Player> newLineup = new List<Player>();
		for (int i = 0; i < lineupRaw.Count; i++) {
			Dictionary<string, object> info = (Dictionary<string, object>)lineupRaw[i];
			string idCard = (string)info["idCard"];
            // A missing level key means level 0.
            int level = (info.ContainsKey("level")) ? Convert.ToInt32(info["level"]) : 0;

			PlayerCard card = CacheBehaviour.Instance.GetPlayerCard(idCard, level);
			Condition condition = new Condition(info);
			Player player = new Player(card, condition);
			newLineup.Add(player);
		}
		return newLineup;
	}
}

/// <summary>
/// Adds the fields read only for this user: tutorial progress, max quality, email, login
/// credentials, ads flag, jersey, assistant counts, story progress, cup state and video counts. It
/// keeps chaining the flag from UserExtended.
/// </summary>
public class UserMe : UserExtended {

	public int TutorialProgress { get; set; }
	public int MaxQuality { get; set; }
	public string Email { get; set; }
	public bool EmailCredentials { get; set; }
	public bool FacebookCredentials { get; set; }
	public bool GoogleCredentials{ get; set; }
	public Jersey Jersey { get; set; }
	public bool Advertisement { get; set; }
	public int StoryChapter { get; set; }
	public int StoryTrophy { get; set; }
	public bool IsEnrolledInSuperCup { get; set; }
	public bool HasActiveSupercup { get; set; }
	public int Scouts { get; set; }
	public int Medics { get; set; }
	public int Lawyers { get; set; }
	public int FieldAssistants { get; set; }

	public int ScoutNumVideos { get; set; }
	public int MedicNumVideos { get; set; }
	public int LawyerNumVideos { get; set; }
	public int FieldAssistantNumVideos { get; set; }

	public UserMe(Dictionary<string, object> userData) : base(userData) {
		// Continues from the UserExtended result, so any earlier failure skips the guarded reads
		// below.
		bool retrieveError = RetrievingInfoError;

		if (userData.ContainsKey("tutorial") && !retrieveError) {
            TutorialProgress = Convert.ToInt32(userData["tutorial"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("maxQuality") && !retrieveError) {
            MaxQuality = Convert.ToInt32(userData["maxQuality"]);
		} else {
			retrieveError = true;
		}

		// email is optional: a missing key never sets the flag, and the value is cast to string
		// directly.
		if (userData.ContainsKey("email") && !retrieveError) {
			Email = (string)userData["email"];
		}

		// credentials must be present and contain email, facebook and google. These are read in
		// that order and stop at the first missing one.
		if (userData.ContainsKey("credentials") && !retrieveError) {
			Dictionary<string, object> credentials = userData["credentials"] as Dictionary<string, object>;
			if(credentials.ContainsKey("email") && !retrieveError) {
				EmailCredentials = (bool)credentials["email"];
			} else {
				retrieveError = true;
			}
			if(credentials.ContainsKey("facebook") && !retrieveError) {
				FacebookCredentials = (bool)credentials["facebook"];
			} else {
				retrieveError = true;
			}			
			if(credentials.ContainsKey("google") && !retrieveError) {
			  GoogleCredentials = (bool)credentials["google"];
			} else {
				retrieveError = true;
			}
		} else {
			retrieveError = true;
		} 
		// ads must be boxed as bool. jersey must be a dictionary, which the Jersey constructor
		// parses.
		if (userData.ContainsKey("ads") && !retrieveError) {
            Advertisement = (bool)userData["ads"];
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("jersey") && !retrieveError) {
            Jersey = new Jersey((Dictionary<string, object>)userData["jersey"]);
		} else {
			retrieveError = true;
		} 
		// The four assistant counts are required and read in the order scout, medic, lawyer, field
		// assistant.
		if (userData.ContainsKey("scout") && !retrieveError) {
            Scouts = Convert.ToInt32(userData["scout"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("medic") && !retrieveError) {
            Medics = Convert.ToInt32(userData["medic"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("lawyer") && !retrieveError) {
            Lawyers = Convert.ToInt32(userData["lawyer"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("fieldAssistant") && !retrieveError) {
            FieldAssistants = Convert.ToInt32(userData["fieldAssistant"]);
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("legendLevel") && !retrieveError) {
            StoryChapter = Convert.ToInt32(userData["legendLevel"]);
		} else {
			retrieveError = true;
		}

		if (userData.ContainsKey("legendProgress") && !retrieveError) {
            StoryTrophy = Convert.ToInt32(userData["legendProgress"]);
		} else {
			retrieveError = true;
		}

		// The cup fields are optional. When a key is missing, or an earlier key has failed, the
		// value is false and the flag is left alone.
		if (userData.ContainsKey("enrollCup") && !retrieveError) {
			IsEnrolledInSuperCup = (bool)userData["enrollCup"];
		} else {
			IsEnrolledInSuperCup = false;
		}

		if (userData.ContainsKey("idCup") && !retrieveError) {
			// Only whether idCup is null matters. A present null value means no active cup.
			HasActiveSupercup = !(userData["idCup"] == null);
		} else {
			HasActiveSupercup = false;
		}

		// The four video counts are required, in the same role order as the assistant counts
		// except that scout comes first here as well.
		if (userData.ContainsKey("scoutNumVideos") && !retrieveError) {
			ScoutNumVideos = Convert.ToInt32(userData["scoutNumVideos"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("medicNumVideos") && !retrieveError) {
			MedicNumVideos = Convert.ToInt32(userData["medicNumVideos"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("lawyerNumVideos") && !retrieveError) {
			LawyerNumVideos = Convert.ToInt32(userData["lawyerNumVideos"]);
		} else {
			retrieveError = true;
		}
		if (userData.ContainsKey("fieldAssistantNumVideos") && !retrieveError) {
			FieldAssistantNumVideos = Convert.ToInt32(userData["fieldAssistantNumVideos"]);
		} else {
			retrieveError = true;
		}

		// Writes the combined result back, and a failure inherited from the base chain stays true.
		RetrievingInfoError = retrieveError;
	}

	
}

/// <summary>
/// Another user's profile with friendship state. The two flags below are read whatever
/// RetrievingInfoError holds, and each defaults to false.
/// </summary>
public class UserOther : UserExtended {
	public bool IsFriend { get; set; }
	public bool InvitationSent { get; set; }

	public UserOther(Dictionary<string, object> userData) : base(userData) {
		bool isFriend = false;
		// A missing isFriend key means not a friend. A present value must be boxed as bool.
		if (userData.ContainsKey("isFriend")) {
			isFriend = (bool)userData["isFriend"];
		}
		IsFriend = isFriend;

		bool isPetition = false;
		// A missing isPetition key means no invitation was sent. A present value must be boxed as
		// bool.
		if (userData.ContainsKey("isPetition")) {
			isPetition = (bool)userData["isPetition"];
		}
		InvitationSent = isPetition;
	}
}

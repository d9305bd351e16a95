/*
 * Holds one match event as read-only values: team, possession, minute, special kind, ball position
 * and row, and its comment. The full constructor resolves the comment text through Localization
 * when the event is built. A second constructor sets only the special kind.
 */
using UnityEngine;
using System;

public class GameInfoEvent
{
	public enum Team_t
	{
        TEAM1 = 1,
        TEAM2 = 2
	}
	public enum EventSpecial
	{
		NONE,
		GOAL,
		YCARD,
		RCARD, 
		INJURY,
		CHANGE,
        OWNGOAL,
        SECONDHALF,
        DYCARD,
        ENDMATCH,
        NOGAME,
        TOGOAL
    }

	/// <summary>
	/// Readable only through the getters below. Nothing in this class writes these fields after
	/// construction.
	/// </summary>
	Team_t team;
	int possession;
	int minute;
    EventSpecial special;
	int ballPosition;
	int ballPositionY;
	string comment;

	string commentParam1;
	string commentParam2;

	/// <summary>
	/// commentRaw needs at least three entries: an id at 0 and two localization parameters at 1 and
	/// 2.
	/// </summary>
	public GameInfoEvent(string[] commentRaw, Team_t team, int possession, int minute, int special, int ballPosition, int ballPositionY)
	{
		this.comment = BuildComment(commentRaw);
        this.team = team;
		this.possession = possession;
		this.minute = minute;
		// A special of -1 maps to NONE. Other integers are cast unchecked, so values past TOGOAL
		// become unnamed enum values.
		this.special = (EventSpecial)((special == -1)? 0 : special);
		this.ballPosition = ballPosition;
		this.ballPositionY = ballPositionY;

        this.commentParam1 = commentRaw[1];
        this.commentParam2 = commentRaw[2];
    }

    /// <summary>
    /// All other fields keep their defaults, for example a team of 0 and a null comment.
    /// </summary>
    public GameInfoEvent(int special)
    {
        this.special = (EventSpecial)((special == -1) ? 0 : special);
    }

    public int Possession
	{
		get{return possession;}
	}

	public Team_t Team
	{
		get{return team;}
	}

	public int Minute
	{
		get{return minute;}
	}

	public int BallPosition
	{
		get{return ballPosition;}
	}

	public int BallPositionY
	{
		get{return ballPositionY;}
	}

	public EventSpecial Special
	{
		get{return special;}
	}

	public string CommentText
	{
		get{return comment;}
	}

	public string CommentParam1
	{
		get{return commentParam1;}
	}

	public string CommentParam2
	{
		get{return commentParam2;}
	}

    public static Team_t GetRivalTeam(Team_t team)
    {
        // Any value other than TEAM2 gives TEAM2 as the rival.
        Team_t rival = (team == Team_t.TEAM2) ? Team_t.TEAM1 : Team_t.TEAM2;

        return rival;
    }

    /// <summary>
    /// An id of "0" gives an empty comment, and "-1" is passed through as the literal "-1". Any
    /// other id, such as "12", is looked up as "comment_12" with both parameters.
    /// </summary>
    string BuildComment(string[] comment)
	{
		string result;

		if (comment[0].Equals("0"))
        {
            result = string.Empty;
        }
        else if (comment[0].Equals("-1"))
        {
            result = "-1";
        }
        else
        {
            string commentId = "comment_" + comment[0];

            result = Localization.Instance.Get(commentId, comment[1], comment[2]);
        }
         
		return result;
	}
	


}

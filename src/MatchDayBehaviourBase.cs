/*
 * Keeps a zero-based match day index for a competition display and moves it one step at a time
 * from buttons or drags. Subclasses set the index, the match day count and the competition type in
 * Init, and draw in DisplayMatchDay. Each successful step updates the index, then raises
 * onMatchDayChanged with the one-based number, then redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

//Base class for the custom matchday display
public abstract class MatchDayBehaviourBase : MonoBehaviour
{
    public UserBase UserRival { get; protected set; }
    public string CurrentMatchDay
    {
        // Converts the zero-based index to the one-based label, so index 0 reads "1".
        get { return (currentMatchDayIndex + 1).ToString(); }
    }

    /// <summary>
    /// Pointer position at the last drag step; OnDrag overwrites it every call, so each drag event
    /// is measured from the previous one.
    /// </summary>
    private Vector3 initMousePosition;
    protected int initMatchDayIndex;
    protected int currentMatchDayIndex;
    protected int matchDaysNumber;
    protected StoryTrophyInfo.competition_type type;
    public event System.Action<string> onMatchDayChanged;

    //initialize the matchday with the map
    public abstract void Init(Dictionary<string, object> competitionStatus);
    protected abstract void DisplayMatchDay();

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnBeginDrag()
    {
        initMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Moving right goes back a match day and moving left goes forward; no horizontal movement does
    /// nothing. Each call moves at most one step, however far the pointer travelled.
    /// </summary>
    public void OnDrag()
    {
        if (Input.mousePosition.x > this.initMousePosition.x)
        {
            PreviousButtonClicked();
        }
        else if (Input.mousePosition.x < this.initMousePosition.x)
        {
            NextButtonClicked();
        }
        initMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Non-cup competitions advance freely; cup types advance only while the current index is below
    /// initMatchDayIndex, so with a starting index of 2 and a current index of 2 nothing happens.
    /// </summary>
    public void NextButtonClicked()
    {
        //in cups, don't advance beyond the current matchday
        if ((type != StoryTrophyInfo.competition_type.cup &&
             type != StoryTrophyInfo.competition_type.two_match_cup) ||
            (type == StoryTrophyInfo.competition_type.cup || type == StoryTrophyInfo.competition_type.two_match_cup) &&
            currentMatchDayIndex < initMatchDayIndex)
        {
            int newIndex = currentMatchDayIndex + 1;
            // With 5 match days and index 4, newIndex 5 is rejected, and no event or redraw
            // occurs.
            if (newIndex < matchDaysNumber)
            {
                currentMatchDayIndex = newIndex;
                //fire event
                if (onMatchDayChanged != null)
                {
                    onMatchDayChanged((currentMatchDayIndex + 1).ToString());
                }
                //set next matchday
                DisplayMatchDay();
            }     
        }
    }

    public void PreviousButtonClicked()
    {
        int newIndex = currentMatchDayIndex - 1;
        // Index 0 is the floor; there is no wrap-around.
        if (newIndex >= 0)
        {
            currentMatchDayIndex = newIndex;

            //fire event
            if (onMatchDayChanged != null)
            {
                onMatchDayChanged((currentMatchDayIndex + 1).ToString());
            }
            DisplayMatchDay();
        }
    }
}

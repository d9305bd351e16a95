/*
 * Moves and tints a highlight object on the field to follow match events, and builds a narration
 * line when the ball moves or possession changes. Awake caches the renderer and applies the
 * default tint. SetHighlight and ActivateHighLight put the highlight back at a starting spot.
 * MoveHighlight takes its x from the team position arrays and its y and z from a row of
 * positionListFondo, tweens there with iTween, and records lastPosition, lastPositionY and
 * lastPossession for the next call to compare against.
 */
using UnityEngine;

public class FieldBehaviour : MonoBehaviour
{
    [SerializeField]
    private float highlightMovementTime = 0.75f;
    [SerializeField]
    private GameObject highlight;
    [SerializeField]
    private GameObject animHighlight;
    [SerializeField]
    private Transform[] positionListTeam1;
    [SerializeField]
    private Transform[] positionListTeam2;
    [SerializeField]
    private Transform[] positionListFondo;
    [SerializeField]
    private Color colorDefault;
    [SerializeField]
    private Color colorTeam1;
    [SerializeField]
    private Color colorTeam2;

    const float PROXIMITY_THRESHOLD = 0.5f;

    /// <summary>
    /// Horizontal offset that MoveHighlight adds to or subtracts from the target x, so the
    /// highlight does not sit exactly on the position marker.
    /// </summary>
    private float diffX = 1.5f;

    private MeshRenderer hlRenderer;

    /// <summary>
    /// State from the previous MoveHighlight call. A lastPosition of 0 means no move has been
    /// narrated since the last reset, and 2 is the row the reset spot uses.
    /// </summary>
    private int lastPosition;
    private int lastPositionY;
    private int lastPossession;

    private Animator fieldAnim;

    void Awake()
    {
        // The renderer is cached once here; every later color change goes through it.
        hlRenderer = highlight.GetComponent<MeshRenderer>();

        // The tinted slot is whichever shared material is named "Bianco": slot 0 if it is,
        // otherwise slot 1. Since these are shared materials, the color change reaches every
        // renderer using that material asset.
        if (hlRenderer.sharedMaterials[0].name == "Bianco")
        {
            hlRenderer.sharedMaterials[0].color = colorDefault;
        }
        else
        {
            hlRenderer.sharedMaterials[1].color = colorDefault;
        }

    }

    void Start()
    {
        lastPosition = 0;
        // Row 2 matches the positionListFondo row the reset spot is taken from.
        lastPositionY = 2;
    }
	    
    public void SetHighlight ()
    {

        if (hlRenderer.sharedMaterials[0].name == "Bianco")
        {
            hlRenderer.sharedMaterials[0].color = colorDefault;
        }
        else
        {
            hlRenderer.sharedMaterials[1].color = colorDefault;
        }

        // Reset spot: y and z from positionListFondo row 2, x from the first Team1 marker.
        Vector3 hlpos = positionListFondo [2].position;
        hlpos.x = positionListTeam1 [0].position.x;

        iTween.MoveTo (highlight, hlpos, highlightMovementTime);
        iTween.RotateBy(highlight, new Vector3(0, 10f, 20f), highlightMovementTime);

        lastPosition = 0;
        lastPositionY = 2;
        // Zeroing possession makes the next MoveHighlight with possession 1 or 2 take the
        // possession-change branch.
        lastPossession = 0;
    }

    /// <summary>
    /// Returns the narration text for this event, or an empty string when the highlight does not
    /// move. position indexes the possession team's marker array, and positionY indexes
    /// positionListFondo.
    /// </summary>
    public string MoveHighlight (int team, int possession, int position, int positionY, GameInfoEvent.EventSpecial Special)
	{
        // A TOGOAL event overrides the given slot with position 4 on row 2.
        if(Special == GameInfoEvent.EventSpecial.TOGOAL)
        {
            position = 4;
            positionY = 2;
        }

	    string iMoveString = string.Empty;

		Transform[] posList;

	    // A possession of 1 selects Team1 markers. Any other value selects Team2 markers.
	    posList = possession == 1 ? positionListTeam1 : positionListTeam2;

        Vector3 hlpos = posList[position].position;
        // Random.Range with int bounds excludes the upper one, so rand is 0, 1 or 2.
        int rand = UnityEngine.Random.Range(0, 3);
        // For TOGOAL the shift follows the team: team 1 moves right, any other team moves left.
        // Otherwise, position 4 for team 1 or position 1 for team 2 always shifts left. Position 4
        // for team 2 or position 1 for team 1 shifts left on rand 0 and right otherwise. Any other
        // position shifts left on 0, right on 1 and not at all on 2.
        if(Special == GameInfoEvent.EventSpecial.TOGOAL)
        {
            
            if(team == 1)
            {
                hlpos.x += diffX;
            }
            else
            {
                hlpos.x -= diffX;
            }
            
        }
        else if (rand == 0 || ((position == 4 && team == 1) || (position == 1 && team == 2)))
        {
            hlpos.x -= diffX;
        }
        else if (rand == 1 || ((position == 4 && team == 2) || (position == 1 && team == 1)))
        {
            hlpos.x += diffX;
        }

        // Only x comes from the team markers. Height and depth come from the chosen row.
        hlpos.y = positionListFondo[positionY].position.y;
        hlpos.z = positionListFondo[positionY].position.z;


        // With unchanged possession, the highlight moves only if the slot changed, the position is
        // non-zero and the possessing team equals the event team.
        if (possession == lastPossession)
        {
            if (position != lastPosition || positionY != lastPositionY)
            {
                if (position != 0 && possession == team)
                {
                    // The first move after a reset or a possession change is silent, because
                    // lastPosition is 0 then.
                    if (lastPosition != 0)
                    {
                        iMoveString += "Equipo" + possession + " de posicion " + lastPosition + " a " + position + "\n";
                    }

                    highlight.GetComponent<AudioSource>().Play();

                    iTween.MoveTo(highlight, hlpos, highlightMovementTime);
                    iTween.RotateBy(highlight, new Vector3(0, 10f, 20f), highlightMovementTime);

                    lastPosition = position;
                    lastPositionY = positionY;
                }
            }
        }
        else
        {
            // On a possession change with a non-zero position, the highlight is recolored and
            // narrated. lastPosition is then set to 0 rather than to the new position, so the
            // following move is not narrated.
            if (position != 0)
            {
                ChangeHLMaterial(possession);
                iMoveString = "Equipo " + possession + " recupera la pelota en su posicion " + position + "\n";
                lastPossession = possession;
                lastPosition = 0;
                lastPositionY = 2;
                highlight.GetComponent<AudioSource>().Play();
                iTween.MoveTo(highlight, hlpos, highlightMovementTime);
                iTween.RotateBy(highlight, new Vector3(0, 10f, 20f), highlightMovementTime);
            }
        }

		return iMoveString;
	}

    /// <summary>
    /// Team 1 gets colorTeam1, team 2 gets colorTeam2, and any other value falls back to
    /// colorDefault.
    /// </summary>
    private void ChangeHLMaterial(int team)
    {
        Color tempColor = colorDefault;

        if (team == 1)
        {
            tempColor = colorTeam1;
        }
        else if (team == 2)
        {
            tempColor = colorTeam2;
        }

        if (hlRenderer.sharedMaterials[0].name == "Bianco")
        {
            hlRenderer.sharedMaterials[0].color = tempColor;
        }
        else
        {
            hlRenderer.sharedMaterials[1].color = tempColor;
        }
    }

    /// <summary>
    /// Activation snaps the highlight straight to the reset spot with no tween. It does not touch
    /// lastPosition or lastPossession.
    /// </summary>
    public void ActivateHighLight(bool activate, bool keepLastColor = false)
    {
        if (activate)
        {
            Vector3 hlpos = positionListFondo[2].position;
            hlpos.x = positionListTeam1[0].position.x;

            highlight.transform.position = hlpos;

            // The current slot color is read before it is overwritten below, so keepLastColor can
            // look at it.
            Color teamSlotColor = hlRenderer.sharedMaterials[0].name == "Bianco" ? hlRenderer.sharedMaterials[0].color : hlRenderer.sharedMaterials[1].color;
            // renderer.material gives this renderer its own instance of its first material. Its
            // alpha is set to 0 while RGB is kept.
            Color tempColor = hlRenderer.material.color;
            Color tempColor2 = new Color(tempColor.r, tempColor.g, tempColor.b, 0f);

            hlRenderer.material.color = tempColor2;
            highlight.SetActive(true);

            Color highlightColor = colorDefault;

            if (keepLastColor)
            {
                // Only the red channel is compared. If it equals colorTeam1's red, colorTeam2 is
                // used. Anything else, including colorDefault, gives colorTeam1.
                highlightColor = (teamSlotColor.r == colorTeam1.r) ? colorTeam2 : colorTeam1;
            }

            if (hlRenderer.sharedMaterials[0].name == "Bianco")
            {
                hlRenderer.sharedMaterials[0].color = highlightColor;
            }
            else
            {
                hlRenderer.sharedMaterials[1].color = highlightColor;
            }
           
        }
        else
        {
            highlight.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps the animated highlight for the static one that MoveHighlight drives.
    /// </summary>
    public void ChangeHighLights()
    {
        animHighlight.SetActive(false);
        highlight.SetActive(true);
    }

}

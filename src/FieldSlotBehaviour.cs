/*
 * Behaviour for a single field slot that a lineup card can be dropped into. It holds the slot's
 * assigned card, its role position and its index, which FieldManager sets. During a drag,
 * EnableSelection turns on FieldManager's shared selection marker for valid targets, and Update
 * clears it once no card is being dragged. OnDrop hands an empty slot's placement to FieldManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class FieldSlotBehaviour : MonoBehaviour 
{
    private LineUpCard asignedCard;
    private bool selectionEnabled;
    private AbstractCard.Position_t slotPosition;
    private int slotId;

    // Scale effect
    private Hashtable scaleOps;

    #region PROPERTIES
    /// <summary>
    /// Index into FieldManager's slot list, set by SetSlotFieldPos.
    /// </summary>
    public int SlotId { get { return slotId; } set { slotId = value; } }
    public AbstractCard.Position_t SlotPosition { get { return slotPosition; } set { slotPosition = value; } }
    public LineUpCard AsignedCard { get { return asignedCard; } set { asignedCard = value; } }
    #endregion

    #region MONOBEHAVIOUR_METHODS

    void Awake()
    {
        scaleOps = new Hashtable();
    }

    void Start()
    {
        scaleOps.Add("scale", Vector3.zero);
        // The time is a placeholder. ScaleFieldSlot overwrites both the scale and the time on each
        // call.
        scaleOps.Add("time", 0);
        scaleOps.Add("easetype", iTween.EaseType.linear);
    }
    #endregion

    #region UTILITY_METHODS

    // Returns last child
    private GameObject Item()
    {
        GameObject item = null;
        
        if (this.transform.childCount > 0)
        {
            // The last child is the one treated as the slot's card.
            item = this.transform.GetChild(this.transform.childCount - 1).gameObject;
        }

        return item;
    }
    #endregion

    void Update()
    {
        // Clears this slot's marker once a drag ends without a drop here.
        if (selectionEnabled && LineupManager.Instance.CardDragged == null)
        {
            DisableSelectionOnDrop();
        }
    }

    public void OnDrop()
    {
        GameObject item = Item();

        // If there isn't any item in the slot, and a card is being dragged
        if (item == null && LineupManager.Instance.CardDragged != null)
        {
            asignedCard = LineupManager.Instance.CDraggedBehaviour;
            FieldManager.Instance.PutCardInFieldSlot(asignedCard, this);
            AudioManager.Instance.PlayPlayerChange();
            DisableSelectionOnDrop();
        }
    }

    public void EnableSelection(bool enable)
    {
        if (enable && LineupManager.Instance.CardDragged != null && !selectionEnabled)
        {
            // If the card is an active player, than only enable if there's already a card there
            // If the card is an inactive player, then only enable if its empty
            bool enableSelection = (!LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive || 
                (LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive && this.transform.childCount > 0));

            if (enableSelection)
            {
                selectionEnabled = true;
                FieldManager.Instance.ActiveSelection(this.transform.position, slotPosition);
            }
        }
        else if (LineupManager.Instance.CardDragged != null && selectionEnabled)
        {
            selectionEnabled = false;
            FieldManager.Instance.DisableSelection();
        }
    }

    private void ScaleFieldSlot(Vector3 to, float time)
    {
        this.scaleOps["scale"] = to;
        this.scaleOps["time"] = time;
        iTween.ScaleTo(this.gameObject, scaleOps);
    }

    public void ScaleFieldInitEffect(Vector3 to, float time)
    {
        // This check is for replace effect. The dragged gameobject must not scale up
        if (LineupManager.Instance.CardDragged != gameObject)
        {
            ScaleFieldSlot(to, time);
        }
    }

    public void ScaleFieldReplaceEffect(float time)
    {
        // Resets to zero first, so the slot always grows from nothing.
        this.transform.localScale = Vector3.zero;
        ScaleFieldSlot(Vector3.one, time);
    }

    public void OnClick()
    {
        LineupManager.Instance.HideBenchs();
    }

    public void DisableSelectionOnDrop()
    {
        selectionEnabled = false;
        FieldManager.Instance.DisableSelection();
    }

    public void UpdateWarning()
    {
        if (asignedCard != null)
        {
            AbstractCard.Position_t fieldPos = asignedCard.GetFieldPosition();
            bool injured = asignedCard.MyPlayer.Condition.Injured > 0;
            bool sanctioned = asignedCard.MyPlayer.Condition.NumSanctioned > 0;
            // The card is flagged as misplaced when its own position differs from this slot's
            // role.
            bool misplaced = (fieldPos != slotPosition);
            asignedCard.ActivateModifiers(injured, sanctioned, misplaced);
        }
    }
}

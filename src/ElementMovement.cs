/*
 * Moves this object back and forth between two fixed points, transformFrom and transformTo, with
 * an iTween tween, and reports the bench state when each tween ends. If the object has a
 * CalledUpManager component, every report goes to CalledUpManager; otherwise it goes to
 * BenchManager. Start must run before Move, because it fills the point array and the shared tween
 * options.
 */
using UnityEngine;
using System.Collections;

public class ElementMovement : MonoBehaviour
{
    public Transform transformFrom;
    public Transform transformTo;

    // Movement
    private Vector3[] posArray;
    /// <summary>
    /// Index in posArray where the object rests. Move heads for the other index, and
    /// OnMovementComplete flips this only after the tween ends.
    /// </summary>
    private int currentPos;
    private Hashtable moveOptions;
    private bool isCalledUp;
    private bool isMovingDown;

    private void Awake()
    {
        posArray = new Vector3[2];
        moveOptions = new Hashtable();
        // Fixed once here, so later calls always report to the same manager.
        isCalledUp = (transform.GetComponent<CalledUpManager>() != null);
    }

    private void Start()
    {
        posArray[0] = transformFrom.position;
        posArray[1] = transformTo.position;
        currentPos = 0;
        // The "position" entry is a placeholder that Move overwrites. "oncomplete" makes iTween
        // call OnMovementComplete by name when the tween finishes.
        moveOptions.Add("position", Vector3.zero);
        moveOptions.Add("time", BenchManager.Instance.movementTime);
        moveOptions.Add("easetype", iTween.EaseType.linear);
        moveOptions.Add("oncomplete", "OnMovementComplete");
    }

    public void Move(bool down)
    {
        // Picks the opposite point. For example, resting at 0 means tweening to posArray[1].
        int aux = (currentPos == 0) ? 1 : 0;
        Vector3 pos = posArray[aux];
        moveOptions["position"] = pos;
        if (isCalledUp)
        {
            CalledUpManager.Instance.IsMovingBench = true;
        }
        else
        {
            BenchManager.Instance.IsMovingBench = true;
        }

        iTween.MoveTo(gameObject, moveOptions);
        isMovingDown = down;
    }

    public void HideImmediate()
    {
        Vector3 pos = posArray[0];
        this.transform.position = pos;
        // currentPos is set to 1 so that the completion call below reports the bench as down, then
        // flips the index back to 0 to match the position just set.
        isMovingDown = true;
        currentPos = 1;
        OnMovementComplete();
    }

    private void OnMovementComplete()
    {
        if (isCalledUp)
        {
            // True when the tween started from index 1, meaning it ended at posArray[0].
            CalledUpManager.Instance.IsBenchDown = (currentPos == 1);
            CalledUpManager.Instance.IsMovingBench = false;
            CalledUpManager.Instance.SwitchDone = false;
            CalledUpManager.Instance.EnableInteractableGlow(!isMovingDown);
        }
        else
        {
            BenchManager.Instance.IsBenchDown = (currentPos == 1);
            BenchManager.Instance.IsMovingBench = false;
            BenchManager.Instance.SwitchDone = false;
            BenchManager.Instance.EnableInteractableGlow(!isMovingDown);
        }
        currentPos = (currentPos == 0) ? 1 : 0;
    }
}

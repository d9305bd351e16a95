/*
 * Passes header calls on to the GameManager singleton, opening the scoreboard with true.
 */
using UnityEngine;

public class HeaderBehaviour : MonoBehaviour
{
    public void PlayFormationsAnim()
    {
        GameManager.Instance.PlayFormationsAnim();
    }

    public void ActivateScoreboard()
    {
        GameManager.Instance.ActivateScoreboard(true);
    }
}

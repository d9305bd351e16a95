/*
 * Toggles one lineup slot: Show activates the slot and sets its rarity sprite, and for the user's
 * players it marks a sanction or injury with a glow. Hide deactivates the slot and clears every
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreGameLineupPlayerBehaviour : MonoBehaviour
{

  [SerializeField] private Image raritySprite;
  [SerializeField] private GameObject glow;
  [SerializeField] private Image sanctionedSprite;
  [SerializeField] private Image injuredSprite;

  public void Show(Sprite rarity, bool isSanctioned, bool isInjured, bool isUser)
  {
    gameObject.SetActive(true);
    if (isUser)
    {
      // Sanction takes priority, so a player both sanctioned and injured shows only the sanction
      // icon, but still glows.
      if (isSanctioned)
        sanctionedSprite.enabled = true;
      else if (isInjured)
        injuredSprite.enabled = true;
      glow.SetActive(isSanctioned || isInjured);
    }
    raritySprite.sprite = rarity;
  }

  public void Hide()
  {
    gameObject.SetActive(false);
    // Show never turns markers off, so Hide must clear them before a slot is reused.
    sanctionedSprite.enabled = false;
    injuredSprite.enabled = false;
    glow.SetActive(false);
  }
}

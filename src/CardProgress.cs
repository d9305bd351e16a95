/// <summary>
/// Computes a player card's attack, defense and total skill at a given level, adding the cache's
/// level increments to the initial primary and secondary values (level 0 adds nothing). Attack
/// takes the primary sum only when the primary skill is attack, otherwise the secondary sum, and
/// defense works the same way. Example: level 0, primary attack, initial 5 and 3 gives attack 5,
/// defense 3, SkillValue 8.
/// </summary>
public class CardProgress {
    
    private int primaryValue;
    private int secondaryValue;

    public CardProgress(int level, PlayerCard.skills_t primarySkill, int initPrimary, int initSecondary, bool hasAbility) {
        var primaryIncLevel = level == 0 ? 0 : CacheBehaviour.Instance.GetPrimaryIncrementByLevel(level);
        var secondaryIncLevel = level == 0 ? 0 : CacheBehaviour.Instance.GetSecondaryIncrementByLevel(level);

        AttackValue = primarySkill == PlayerCard.skills_t.attack? initPrimary + primaryIncLevel : initSecondary + secondaryIncLevel;
        DefenseValue = primarySkill == PlayerCard.skills_t.defense? initPrimary + primaryIncLevel : initSecondary + secondaryIncLevel;
        primaryValue = initPrimary + primaryIncLevel;
        secondaryValue = initSecondary + secondaryIncLevel;
    }

    public int AttackValue { get; private set; }

    public int DefenseValue { get; private set; }

    /// <summary>
    /// Sums primaryValue and secondaryValue, which the constructor sets.
    /// </summary>
    public int SkillValue {
        get {
            return primaryValue + secondaryValue;
        }
    }
}

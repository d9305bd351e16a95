/// <summary>
/// Pairs a player card with its current condition. AddCondition replaces the condition, while the
/// card is fixed at construction.
/// </summary>
public class Player {
	public Player(PlayerCard card, Condition condition) {
		Card = card;
		Condition = condition;
	}

	public PlayerCard Card { get; private set; }
	public Condition Condition { get; private set; }

	public void AddCondition(Condition condition) {
		Condition = condition;
	}
}

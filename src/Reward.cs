/// <summary>
/// An amount of one kind of prize. MaxQuantity keeps the amount it was made with.
/// </summary>
public class Reward
{
	public enum reward_t
	{
		CREDITS,
		ENERGY_DRINKS,
		TICKETS,
		CARD_CREDITS,
		ENVELOPE_BASIC,
		ENVELOPE_ADVANCED,
		ENVELOPE_PREMIUM,
		ENVELOPE_EQUIPMENT
	}

	public reward_t Type { get; private set; }
	public int Quantity { get; set; }
	public int MaxQuantity { get; private set; }

	public Reward(int quantity, reward_t type)
	{
		Type = type;
		Quantity = quantity;
		MaxQuantity = quantity;
	}
}

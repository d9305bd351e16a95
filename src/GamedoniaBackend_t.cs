/// <summary>
/// Two backend targets, DEV and PRO, in that declared order.
/// </summary>
public enum GamedoniaBackend_t
{
	DEV,
	PRO
};

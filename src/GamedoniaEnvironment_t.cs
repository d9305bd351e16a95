/// <summary>
/// Two environments, DEV and LIVE; DEV is the default value.
/// </summary>
public enum GamedoniaEnvironment_t
{
	DEV,
	LIVE
};

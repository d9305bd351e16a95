/// <summary>
/// The store platform the game runs on: and (Android) or ios.
/// </summary>
public enum Platforms
{
	and,
	ios
};

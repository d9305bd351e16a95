/// <summary>
/// On-demand tutorials of the friends screen, by their index in its TutorialManager.
/// </summary>
public enum Tutorial {
	friends_help = Consts.ONDEMAND_TUTORIAL_FRIENDS
}

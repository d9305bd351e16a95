/// <summary>
/// On-demand tutorial indexes of a scene's TutorialManager, by scene.
/// </summary>
public static class TutorialScene {
	public static class TutorialType_t {
		public const int Packets = Consts.ONDEMAND_TUTORIAL_PACKETS;
	}
}

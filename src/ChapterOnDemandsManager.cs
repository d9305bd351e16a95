/// <summary>
/// Indexes of the on-demand tutorials under the training scene's TutorialManager, in their child
/// order: the trainings help first, then the tactics help.
/// </summary>
public class ChapterOnDemandsManager {
	public const int ON_DEMAND_TRAINING_1 = 0;
	public const int ON_DEMAND_TRAINING_2 = 1;
}

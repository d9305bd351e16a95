/// <summary>
/// Indexes of the training scene's on-demand tutorials (Consts): the trainings help, then the
/// tactics help.
/// </summary>
public class ChapterOnDemandsManager {
	public const int ON_DEMAND_TRAINING_1 = Consts.ONDEMAND_TUTORIAL_TRAINING;
	public const int ON_DEMAND_TRAINING_2 = Consts.ONDEMAND_TUTORIAL_TRAINING_TACTICS;
}

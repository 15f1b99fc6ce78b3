/*
 * Three step states; NotStarted is zero and so the default.
 */
namespace Tutorial
{
	public enum TutorialStepState
	{
		NotStarted,
		Started,
		Finished
	}
}

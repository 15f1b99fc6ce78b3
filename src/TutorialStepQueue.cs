/// <summary>
/// Coroutine queue specialised to tutorial step types.
/// </summary>
public class TutorialStepQueue  : CoroutineQueue.BaseCoroutineQueue<Tutorial.TutorialStepType> {}

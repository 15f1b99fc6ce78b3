namespace Tutorial
{
	/// <summary>
	/// Coroutine-based queue of the user actions raised for the tutorial; TutorialMainController
	/// handles them one after another, in the order they were raised.
	/// </summary>
	public class TutoriaUserActionActiveQueue : CoroutineQueue.BaseCoroutineQueue<UserActionEventType> {}
}

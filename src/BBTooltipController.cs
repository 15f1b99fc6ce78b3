/*
 * Tooltip view placed at a world or local position taken from its model. Once shown, it hides
 * itself after the model's lifespan through a SimpleTimer component, or at the first press
 * reported by the frontend input manager. The subscribed flag keeps the press handler attached at
 * most once and is cleared on disable and destroy. Disabling pauses the timer, and OnEnable
 * restarts it.
 */
using System.Collections;
using UnityEngine;

using BridaFen.Common.Singleton;

public class BBTooltipController : AbstractViewController<BBTooltipController.DataModel>
{
	[SerializeField] private tk2dTextMesh _label;
	
	private SimpleTimer _timer;
	private bool subscribed;

	public static DataModel CreateDataModel(string message, Vector3 position, float lifespan)
	{
		return new DataModel() {
			message = message,
			position = position,
			lifespan = lifespan
		};
	}	
	#region Properties
	public new DataModel model
	{
		get { return base.model; }
	}
	#endregion Properties
	
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		if (model.isLocalPosition)
		{
			transform.localPosition = model.position;
		}
		else
		{
			transform.position = model.position;
		}
	}

	protected override IEnumerator ShowPrimitive(bool animate)
	{
		// Text is set before the base show runs, so it is already in place during any show
		// animation.
		_label.text = model.message;

		yield return StartCoroutine(base.ShowPrimitive(animate));

		HandleOnAnyPress(true);
		
		// The timer component is added once and reused; each show re-arms it with the current
		// lifespan.
		if (_timer == null)
		{
			_timer = gameObject.AddComponent<SimpleTimer>();
		}

		_timer.SetTimer(model.lifespan, () =>  {
			Hide(null, true);
		});

		_timer.StartTimer();
	}
	
	private void HandleOnAnyPress(bool enable)
	{
		// Checking the flag in both branches stops repeated calls from adding the handler twice or
		// removing one never added.
		if(!subscribed && enable)
		{
			subscribed = enable;
			HeavySingleton<BBFrontend>.instance.inputManager.OnAnyPress += HandleInput;
		}
		else if(subscribed && !enable)
		{
			subscribed = enable;
			HeavySingleton<BBFrontend>.instance.inputManager.OnAnyPress -= HandleInput;
		}
	}
	
	private void HandleInput()
	{
		// Unsubscribes first, so only the first press after a show is handled.
		HandleOnAnyPress(false);
		
		// If the tooltip is shown, dismiss it.
		if (state == ViewState.Shown)
		{
			if (_timer != null)
			{
				_timer.StopTimer();
			}
			
			Hide(null, true);
		}
	}
	
	
	#region Monobehaviour
	private void OnEnable()
	{
		
		if (_timer != null && _timer.IsPaused())
		{
			Hide(()=>{}, false);
			_timer.StopTimer();
		}

		if (state == ViewState.Hiding)
		{
			state = ViewState.Shown;
		}

		if (_timer != null)
		{
			_timer.StartTimer();
		}
	}
	
	private void OnDisable()
	{
		HandleOnAnyPress(false);
		
		if (_timer != null)
		{
			_timer.PauseTimer();
		}
	}
	
	private void OnDestroy()
	{
		HandleOnAnyPress(false);	
	}
	#endregion Monobehaviour

	public new class DataModel : ViewModel
	{
		public bool isLocalPosition;
		public Vector3 position;
		public string message;
		public float lifespan;
	}

}

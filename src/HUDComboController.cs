/*
 * Pushes a new combo count to three number displays. For a positive count, each active display
 * animates up to it over 500 ms; zero or less sets all three at once, whether active or not.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Models;
using BridaFen.Common.Singleton;

public class HUDComboController : MonoBehaviour
{
	[SerializeField] private NumberTextAnimation _value;
	[SerializeField] private NumberTextAnimation _ghostValue;
	[SerializeField] private NumberTextAnimation _staticValue;

	[SerializeField] string _animName = "HUDComboTextAnimation";

	public void SetGhostValue(int num)
	{
		if(num > 0)
		{
			if(_value.gameObject.activeSelf)
			{
				_value.AnimateParams(
					to:num,
					milliseconds:500,
					callback:() =>
					{
						animation.PlayQueued(_animName, QueueMode.PlayNow);
					});
			}
			if(_ghostValue.gameObject.activeSelf)
			{
				_ghostValue.AnimateParams(
					to:num,
					milliseconds:500,
					callback:() =>
					{
						animation.PlayQueued(_animName, QueueMode.PlayNow);
					});
			}
			if(_staticValue.gameObject.activeSelf)
			{
				_staticValue.AnimateParams(
					to:num,
					milliseconds:500);
			}
		}
		else
		{
			_value.SetCurrentValue(num);
			_ghostValue.SetCurrentValue(num);
			_staticValue.SetCurrentValue(num);
		}
	}
}

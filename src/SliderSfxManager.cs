/*
 * Links the attached scrollbar to the sound-effects volume. Scrolling sets the live volume.
 * UpdateSfxValue stores the percentage in user settings and marks the assigned overlay as changed.
 */
using UnityEngine;

using BridaFen.Common.Singleton;

public class SliderSfxManager : MonoBehaviour {
	
	[SerializeField] private UserSettingsOverlay _settingOverlay;
	[SerializeField] private BBPauseOverlay _PauseOverlay;
	
	private tk2dUIScrollbar sfxScrollBar;
	
	#region MonoBehaviour
	private void Awake()
	{
		sfxScrollBar = gameObject.GetComponent<tk2dUIScrollbar>();
		sfxScrollBar.OnScroll += SlideVolume;
	}
	#endregion
	
	private void SlideVolume(tk2dUIScrollbar scrollBar)
	{
		AudioController.SFXVolume = sfxScrollBar.Value;
	}
	
	public void UpdateSfxValue()
	{
		// explicit conversion from float to int.
		int sfxValue = (int)(sfxScrollBar.Value*100);
		
		// sfxValue truncates, so 0.555 gives 55.5 and then 55. The flag is raised only when that
		// number differs from the saved one.
		AudioController.SFXVolume = sfxScrollBar.Value;
		if (Singleton<UserProfileManager>.instance.UserProfile.userSettings.sfxVolume != sfxValue)
		{
			Singleton<UserProfileManager>.instance.UserProfile.userSettings.sfxVolume = sfxValue;
			
			valueUpdate(true);
		}
	}
	
	private void valueUpdate(bool flag)
	{
		// When both overlays are assigned, only the settings overlay is flagged.
		if (_settingOverlay != null)
		{
			_settingOverlay.valueUpdated = flag;
		}
		else if (_PauseOverlay != null)
		{
			_PauseOverlay.valueUpdated = flag;
		}
	}
}

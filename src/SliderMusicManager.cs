/*
 * Binds the attached scrollbar to background music volume. Dragging sets the live volume.
 * UpdateMusicValue also stores the value as a 0–100 integer in the user settings and flags
 * whichever overlay is assigned as changed.
 */
using UnityEngine;

using BridaFen.Common.Singleton;

public class SliderMusicManager : MonoBehaviour {
	
	[SerializeField] private UserSettingsOverlay _settingOverlay;
	[SerializeField] private BBPauseOverlay _PauseOverlay;
	
	private tk2dUIScrollbar musicScrollBar;
	
	#region MonoBehaviour
	private void Awake()
	{
		musicScrollBar = gameObject.GetComponent<tk2dUIScrollbar>();
		musicScrollBar.OnScroll += SlideVolume;
	}
	#endregion
	
	private void SlideVolume(tk2dUIScrollbar scrollBar)
	{
		AudioController.BGMVolume = musicScrollBar.Value;
	}
	
	public void UpdateMusicValue()
	{
		// explicit conversion from float to int.
		int musicValue = (int)(musicScrollBar.Value*100);
		
		// musicValue truncates, so a slider value of 0.999 stores 99. Only a stored value that
		// actually changed raises the overlay flag.
		AudioController.BGMVolume = musicScrollBar.Value;
		
		if (Singleton<UserProfileManager>.instance.UserProfile.userSettings.musicVolume != musicValue)
		{
			Singleton<UserProfileManager>.instance.UserProfile.userSettings.musicVolume = musicValue;
			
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

using UnityEngine;
using BridaFen.Common.Singleton;
using BridaFen.Common.ObjectPool.Sync;

/// <summary>
/// Plays the music and the sound effects. Clips are the resources "Audio/BGM/&lt;BGMClipType&gt;" and
/// "Audio/SFX/&lt;SFXClipType&gt;"; a clip that is not there plays nothing. Volumes go from 0 to 1, and
/// at 0 nothing of that kind is played.
/// </summary>
public class AudioController : Singleton<AudioController>
{
	private const int SFX_SOURCES = 8;

	private float _sfxVolume = 1f;
	private float _bgmVolume = 1f;

	private AudioSource _bgmSource;
	private AudioSourceSyncPool _sfxPool;
	private BGMClipType _currentBGM;
	private bool _bgmPlaying = false;

	void Awake() {
		_bgmSource = gameObject.AddComponent<AudioSource>();
		_sfxPool = gameObject.AddComponent<AudioSourceSyncPool>();
		_sfxPool.InitPool(SFX_SOURCES);
	}

	public static float SFXVolume {
		get { return instance._sfxVolume; }
		set { instance._sfxVolume = Mathf.Clamp01(value); }
	}

	public static float BGMVolume {
		get { return instance._bgmVolume; }
		set {
			bool wasMuted = instance._bgmVolume <= 0f;
			instance._bgmVolume = Mathf.Clamp01(value);
			// The music stops at 0 and starts again when the volume is raised from 0.
			if (instance._bgmPlaying && wasMuted != (instance._bgmVolume <= 0f)) {
				instance.doPlayBGM(instance._currentBGM);
			}
		}
	}

	public static void SetSFXVolume(float volume) {
		SFXVolume = volume;
	}

	public static void SetBGMVolume(float volume) {
		BGMVolume = volume;
	}

	/// <summary>
	/// Asking for the music that already plays keeps it going instead of starting it over.
	/// </summary>
	public static void PlayBGM(BGMClipType type) {
		if (instance._bgmPlaying && instance._currentBGM == type) {
			return;
		}
		instance._currentBGM = type;
		instance._bgmPlaying = true;
		instance.doPlayBGM(type);
	}

	public static void PlaySFX(SFXClipType type) {
		if (type == SFXClipType.None || instance._sfxVolume <= 0f) {
			return;
		}
		instance.doPlaySFX(type);
	}

	private void doPlayBGM(BGMClipType type) {
		_bgmSource.clip = _bgmVolume > 0f ? Resources.Load<AudioClip>("Audio/BGM/" + type) : null;
		if (_bgmSource.clip != null) {
			_bgmSource.Play();
		}
	}

	private void doPlaySFX(SFXClipType type) {
		AudioClip clip = Resources.Load<AudioClip>("Audio/SFX/" + type);
		if (clip == null) {
			return;
		}
		AudioSource source = _sfxPool.GetObject();
		if (source == null) {
			return;
		}
		source.clip = clip;
		source.Play();
		StartCoroutine(returnWhenDone(source));
	}

	private System.Collections.IEnumerator returnWhenDone(AudioSource source) {
		do {
			yield return null;
		} while (source.isPlaying);
		_sfxPool.ReturnObject(source);
	}
}

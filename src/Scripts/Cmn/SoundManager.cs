/*
 * Plays BGM and SE by name. GetClip loads clips from Resources on first use and caches them per
 * type. GetSource makes child objects with an AudioSource: one shared source for BGM and one per
 * SE name. Play sets the clip, the volume times the type's master volume, and looping. StopBGM
 * fades the BGM out in a coroutine, which a later BGM Play or StopBGM cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum SoundType
{
	BGM = 0,
	SE,
}

/// <summary>
/// BGM・SEを再生する.
/// BGMは一つのAudioSourceで、SEはサウンド名ごとのAudioSourceで鳴らす.
/// 登録(SetData)されていないサウンドはResources/Sound/(BGM|SE)/から読み込む.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	private readonly Dictionary<SoundType, Dictionary<string, AudioClip>> clipList_ = new Dictionary<SoundType, Dictionary<string, AudioClip>>()
	{	{ SoundType.BGM, new Dictionary<string, AudioClip>() }
	,	{ SoundType.SE, new Dictionary<string, AudioClip>() }
	};

	/// <summary>
	/// Only Play reads these values, so SetVolume does not change sounds already playing. For
	/// example, after SetVolume(SE, 0.5f), Play with 1f gives 0.5.
	/// </summary>
	private readonly Dictionary<SoundType, float> volumeList_ = new Dictionary<SoundType, float>()
	{	{ SoundType.BGM, 1.0f }
	,	{ SoundType.SE, 1.0f }
	};

	/// <summary>
	/// One source per SE name: replaying the same SE restarts it, while different SEs overlap.
	/// </summary>
	private readonly Dictionary<string, AudioSource> seSourceList_ = new Dictionary<string, AudioSource>();
	private AudioSource bgmSource_ = null;

	public void SetVolume(SoundType _type, float _volume)
	{
		volumeList_[_type] = _volume;
	}

	public void SetData(SoundType _type, string _name, AudioClip _clip)
	{
		clipList_[_type][_name] = _clip;
	}

	public void SetData(SoundType _type, RCATEGORY _category, string _name, AudioClip _clip)
	{
		SetData(_type, _name, _clip);
	}

	public void Play(SoundType _type, string _name)
	{
		Play(_type, _name, 1.0f);
	}

	public void Play(SoundType _type, string _name, float _volume)
	{
		AudioClip clip = GetClip(_type, _name);
		AudioSource source = GetSource(_type, _name);
		if (_type == SoundType.BGM)
		{
			// フェードアウト中なら止める
			StopAllCoroutines();
			// The fade has just been stopped, so asking for the fading track again keeps it
			// playing at the new volume.
			if (source.isPlaying && source.clip == clip)
			{
				// 同じBGMは鳴らし直さない
				source.volume = _volume * volumeList_[_type];
				return;
			}
		}
		source.clip = clip;
		source.volume = _volume * volumeList_[_type];
		source.loop = (_type == SoundType.BGM);
		source.Play();
	}

	public bool isPlaying(SoundType _type, string _name)
	{
		// Unlike Play, this creates no source when none exists.
		AudioSource source = (_type == SoundType.BGM) ? bgmSource_ : (seSourceList_.ContainsKey(_name) ? seSourceList_[_name] : null);
		return source != null && source.isPlaying && source.clip == GetClip(_type, _name);
	}

	/// <param name="_fadeTime">フェードアウトの秒数</param>
	public void StopBGM(float _fadeTime)
	{
		if (bgmSource_ != null)
		{
			StopAllCoroutines();
			StartCoroutine(_StopBGM(_fadeTime));
		}
	}

	private IEnumerator _StopBGM(float _fadeTime)
	{
		float startVolume = bgmSource_.volume;
		// Unscaled time keeps the fade running while timeScale is 0. For example, with a start
		// volume of 0.8 and a 2 s fade, the volume is 0.4 after 1 s. A fade time of 0 or less
		// stops at once.
		for (float time = 0.0f; time < _fadeTime; time += Time.unscaledDeltaTime)
		{
			bgmSource_.volume = startVolume * (1.0f - time / _fadeTime);
			yield return 0;
		}
		bgmSource_.Stop();
	}

	private AudioClip GetClip(SoundType _type, string _name)
	{
		if (!clipList_[_type].ContainsKey(_name))
		{
			// The path is built from the type name, for example "Sound/SE/se001". A null result
			// from a missing file is cached too.
			clipList_[_type][_name] = Resources.Load<AudioClip>("Sound/" + _type + "/" + _name);
		}
		return clipList_[_type][_name];
	}

	private AudioSource GetSource(SoundType _type, string _name)
	{
		if (_type == SoundType.BGM)
		{
			if (bgmSource_ == null)
			{
				bgmSource_ = CreateSource("BGM");
			}
			return bgmSource_;
		}
		if (!seSourceList_.ContainsKey(_name))
		{
			seSourceList_[_name] = CreateSource(_name);
		}
		return seSourceList_[_name];
	}

	private AudioSource CreateSource(string _name)
	{
		GameObject obj = new GameObject(_name);
		obj.transform.SetParent(transform, false);
		return obj.AddComponent<AudioSource>();
	}
}

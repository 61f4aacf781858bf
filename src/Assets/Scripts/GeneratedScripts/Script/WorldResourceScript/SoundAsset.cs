/*
 * Keeps one sound per bundle, with the bundle path built from the sound type and name. The clip is
 * read asynchronously into the cache that GetAudioClip reads.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// サウンド(BGM・SE)一つ分のアセットバンドル.
/// </summary>
public class SoundAsset : BundleAsset
{
	/// <summary>
	/// The path is sound/, then the lowercased type name, a slash and the sound name.
	/// </summary>
	private SoundAsset(SoundType _type, string _soundName) : base("sound/" + _type.ToString().ToLower() + "/" + _soundName) { }

	public static void Load(SoundType _type, string _soundName, System.Action<SoundAsset> _callback)
	{
		Load(new SoundAsset(_type, _soundName), _callback);
	}

	public IEnumerator ReadSound(string _soundName)
	{
		return Read<AudioClip>(_soundName, null);
	}

	public IEnumerator ReadSound(RCATEGORY _category, string _soundName, System.Action<AudioClip, string> _callback)
	{
		// The sound name is passed along with the clip so a shared callback can tell which sound
		// arrived.
		return Read<AudioClip>(_soundName, (AudioClip _clip) => _callback(_clip, _soundName));
	}

	public AudioClip GetAudioClip(string _soundName)
	{
		return Get<AudioClip>(_soundName);
	}
}

using System.Linq;
using UnityEngine;

// ScriptableObject для загрузки аудио, сами ассеты в созданные нужно через проект заливать
// Использует AssetDataBase и работает похоже
[CreateAssetMenu( menuName = "AssetDataBase/AudioClip DataBase" )]
public class AudioDataBase : AssetDataBase<AudioClip, AssetBundleAudioClip>
{
	/// <summary>
	/// Throws on an unknown name, because GetAudioData returns null and GetSource is then called on
	/// it.
	/// </summary>
	public AudioClip GetClip( string name )
	{
		return GetAudioData( name ).GetSource();
	}

	public AssetBundleAudioClip GetAudioData( string name )
	{
		return assetDatas.FirstOrDefault( e => e.name == name );
	}

	public AudioClip GetRandomClip()
	{
		return GetRandomAudioData().GetSource();
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so every index is valid; an empty list
	/// throws.
	/// </summary>
	public AssetBundleAudioClip GetRandomAudioData()
	{
		return assetDatas[Random.Range( 0, assetDatas.Count )];
	}
}

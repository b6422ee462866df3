/// <summary>
/// Names shared by the hint effects; the value is the name of a clip in SoundManager.sounds.
/// </summary>
public static class Constants
{
	public const string SOUND_COVER = "hint_cover";
}

/// <summary>
/// The namespace the UI effect scripts import.
/// </summary>
namespace GameElement
{
}

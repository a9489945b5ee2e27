// Stand-in for MasterAudio (DarkTonic), the game's sound mixer: sounds are recorded, not played.
using System.Collections.Generic;

public static class MasterAudio
{
	public static bool MixerMuted, PlaylistsMuted;
	/// <summary>The sounds played while the mixer was not muted.</summary>
	public static List<string> Played = new List<string>();

	public static void PlaySoundAndForget(string sound)
	{
		if (!MixerMuted) Played.Add(sound);
	}
}

namespace DarkTonic.MasterAudio
{
	// Only imported by the scripts (TutorialManager); they reach the mixer as MasterAudio.
	public static class Namespace { }
}

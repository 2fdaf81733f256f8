/// <summary>
/// The groups of the game's own audio sources that the AudioMixer sets a volume for. Master is the parent of the others.
/// </summary>
public enum AudioGroup
{
	Master,
	Ambience,
	Crowd,
	Airhorns,
	PlayerEngine,
	PlayerGasExhaust,
	PlayerBackfire,
	PlayerAccents,
	PlayerDetonations,
}

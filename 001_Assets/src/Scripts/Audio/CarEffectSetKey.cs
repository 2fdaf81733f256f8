/// <summary>
/// Names a set of gear-change clips in the CarEffectSetsManager: the exhaust's accents (upshifts) and detonations (downshifts).
/// </summary>
public enum CarEffectSetKey
{
	Accents,
	Detonations,
}

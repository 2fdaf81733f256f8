/// <summary>
/// Names a set of upshift wobbles in the CarEffectSetsManager.
/// </summary>
public enum CarWobblesSetKey
{
	Upshift,
}

/// <summary>
/// Loadable with no logic: Load reports completion at once with a null root, and activation,
/// release and unload do nothing.
/// </summary>
public class HSMLoadableEmpty : HSMLoadableBase
{
	public HSMLoadableEmpty(HSMState owner) : base(owner)
	{
	}

	public override void Load(BundleProxy.InstanceCreatedDelegate callback)
	{
		base.Load(callback);
		OnLoaded(null, new object[0]);
	}

	public override void Unload()
	{
	}

	public override void BindExclusiveAndActivate()
	{
	}

	public override void ReleaseAndDeactivate()
	{
	}
}

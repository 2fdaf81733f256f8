// IHSMStateDataContext - a state behaviour that provides data to the behaviours of its inner states (see HSMStateBehaviour.GetDataProvider)
public interface IHSMStateDataContext
{
}

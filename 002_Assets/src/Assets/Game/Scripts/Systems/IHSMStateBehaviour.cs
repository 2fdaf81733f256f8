// IHSMStateBehaviour - the logic bound to a state block
public interface IHSMStateBehaviour
{
}

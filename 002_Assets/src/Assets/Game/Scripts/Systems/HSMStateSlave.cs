using UnityEngine;

// HSMStateSlave - base class of a slave state.
// Slave states are extensions of real states and are executed from within an actual state block
// These are useful when you want logic that may apply to 1 to infinity states
// e.g. Scenes can use an invincibility slave, a start-wait-set-current-hunger-over-time slave, and so on..
public abstract class HSMStateSlave : MonoBehaviour
{
}

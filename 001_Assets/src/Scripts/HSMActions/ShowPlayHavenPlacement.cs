/*
 * Launches the placement given by the static state value Placement, which reads as Invalid when
 * missing and is then skipped, and leaves by exit 0 at once.
 */
using UnityEngine;

public class ShowPlayHavenPlacement : HSMStateBehaviour
{
    const string c_placementKey = "Placement";

    private void StateEnter()
    {
        F1PlayhavenInterface.F1Placement placement = GetStaticStateSafe<F1PlayhavenInterface.F1Placement>(c_placementKey, F1PlayhavenInterface.F1Placement.Invalid);
        if (placement != F1PlayhavenInterface.F1Placement.Invalid)
            F1PlayhavenInterface.LaunchPlacement(placement);

        StateRequestExit(0);
    }
}

using UnityEngine;

/// <summary>
/// The base does nothing. Subclasses override Apply, which runs after the camera's position and aim
/// are set.
/// </summary>
public class CameraConstraint : MonoBehaviour
{
    //Apply is called by the attached camera to apply the camera constraint
    public virtual void Apply(Camera cam, Vector3 target)
    {

    }
}

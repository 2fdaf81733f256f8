/*
 * Describes a camera as an orbit around a point. Target is the point, Rotation faces from Target
 * toward the camera, Radius is the distance along that direction, and Offset shifts the camera
 * afterwards in rotated space, alongside FOV. The Create and From factories and the Set overloads
 * all lead into the two position-and-direction Set methods, which turn a camera position and view
 * direction into this form. GetCameraPosition and CameraController rebuild the position as Target
 * + Rotation × forward × Radius, and the Lerp methods blend two frames channel by channel for
 * transitions.
 */
using UnityEngine;

[System.Serializable]
public class CameraFrame
{
    //Camera target distance
    public float Radius = 1.0f;

    //Camera rotational orientation about the rotational point
    public Quaternion Rotation = Quaternion.identity;

    //Rotational point for the camera
    public Vector3 Target = Vector3.zero;

    //Camera field of view
    public float FOV = 45.0f;

    //Offset in local space
    public Vector3 Offset = Vector3.zero;

    //Factory methods to create transition frames
    public static CameraFrame CreateFromCamera(Camera cam)
    {
        return CreateFromCamera(cam, null);
    }

    public static CameraFrame CreateFromCamera(Camera cam, Transform target)
    {
        return CreateFromTransform(cam.transform, cam.fieldOfView, target);
    }

    public static CameraFrame CreateFromCamera(Camera cam, Vector3 target)
    {
        // The given point only supplies the distance, and Target is placed that far along the
        // camera's forward; e.g. a camera at the origin looking +Z with target (3,4,0) gives
        // Radius 5 and Target (0,0,5).
        float radius = (target - cam.transform.position).magnitude;
        return Create(cam.transform.position, 
                      cam.transform.forward, 
                      cam.transform.up, 
                      cam.fov, 
                      radius, 
                      Vector3.zero);
    }

    public static CameraFrame CreateFromTransform(Transform trans, float fov)
    {
        return CreateFromTransform(trans, fov, null);
    }

    public static CameraFrame CreateFromTransform(Transform trans, float fov, Transform target)
    {
        return Create(trans.position, trans.forward, trans.up, fov, target, Vector3.zero);
    }

    public static CameraFrame CreateFromTransform(Transform trans, float fov, float radius)
    {
        return Create(trans.position, trans.forward, trans.up, fov, radius, Vector3.zero);
    }

    public static CameraFrame Create(Vector3 pos, Quaternion rot, float fov, float radius)
    {
        // The rotation is turned back into forward and up vectors so that every path shares the
        // same Set.
        return Create(pos, rot * Vector3.forward, rot * Vector3.up, fov, radius, Vector3.zero);
    }

    public static CameraFrame Create(Vector3 pos, Quaternion rot, float fov, float radius, Vector3 offset)
    {
        return Create(pos, rot * Vector3.forward, rot * Vector3.up, fov, radius, offset);
    }

    public static CameraFrame Create(Vector3 pos, Vector3 forward, Vector3 up, float fov, Transform target, Vector3 offset)
    {
        CameraFrame frame = new CameraFrame();
        frame.Set(pos, forward, up, fov, target, offset);
        return frame;
    }

    public static CameraFrame Create(Vector3 pos, Vector3 forward, Vector3 up, float fov, float radius, Vector3 offset)
    {
        CameraFrame frame = new CameraFrame();
        frame.Set(pos, forward, up, fov, radius, offset);
        return frame;
    }

    //Constructor functions to set the frame up given a camera
    public void FromCamera(Camera cam)
    {
        FromCamera(cam, null);
    }

    public void FromCamera(Camera cam, Transform target)
    {
        FromTransform(cam.transform, cam.fieldOfView, target);
    }

    public void FromTransform(Transform trans, float fov)
    {
        FromTransform(trans, fov, null);
    }

    public void FromTransform(Transform trans, float fov, Transform target)
    {
        Set(trans.position, trans.forward, trans.up, fov, target, Vector3.zero);
    }

    public void Set(Vector3 pos, Quaternion rot, float fov, float radius)
    {
        Set(pos, rot * Vector3.forward, rot * Vector3.up, fov, radius, Vector3.zero);
    }

    public void Set(Vector3 pos, Quaternion rot, float fov, float radius, Vector3 offset)
    {
        Set(pos, rot * Vector3.forward, rot * Vector3.up, fov, radius, offset);
    }

    public void Set(Vector3 pos, Vector3 forward, Vector3 up, float fov, Transform target, Vector3 offset)
    {
        if(target != null)
        {
            // The plane passes through the target transform, at right angles to the line between
            // camera and target, and Target becomes the point where the view ray meets it; e.g. a
            // camera at (0,0,-10) looking +Z with a target at (1,0,0) meets the plane at
            // (0,0,0.1), giving Radius 10.1.
            Vector3 toTarget = (pos - target.transform.position);
            Plane plane = new Plane(toTarget.normalized, target.transform.position);
            Ray ray = new Ray(pos, forward);

            float dist;
            if(!plane.Raycast(ray, out dist))
            {
                // When the ray misses the plane, Target falls back to a point along forward at the
                // camera-to-target distance.
                dist = toTarget.magnitude;
            }

            Target = ray.GetPoint(dist);
            Radius = Vector3.Distance(pos, Target);
        }
        else
        {
            // Without a target, Target is one unit ahead; a Transform's forward has unit length,
            // so Radius 1 matches the real distance.
            Radius = 1.0f;
            Target = pos + forward;
        }

        // Looking from Target back toward pos makes Rotation × forward point at the camera, which
        // the position rebuild relies on.
        Rotation = Quaternion.LookRotation(pos - Target, up);
        FOV = fov;
        Offset = offset;
	}
	
	public void Set(Vector3 pos, Vector3 forward, Vector3 up, float fov, float radius, Vector3 offset)
    {
        Radius = radius;
        // Radius equals the true distance only when forward has unit length, as it does from a
        // Transform or a rotated Vector3.forward.
        Target = pos + (forward * radius);
        Rotation = Quaternion.LookRotation(pos - Target, up);
        FOV = fov;
        Offset = offset;
    }

    /// <summary>
    /// Gets the camera position.
    /// </summary>
    /// <returns>The camera position.</returns>
    public Vector3 GetCameraPosition()
    {
        //Apply the camera to the frame

        //Position the camera
        var pos = Target + (Rotation * (Vector3.forward * Radius));

        //Offset the position after the rotation
        pos += Rotation * -Offset;
        return pos;
    }

    //Returns the copy of the camera
    public CameraFrame Copy()
    {
        // Every field is a value type, so the clone shares nothing with the source.
        return (CameraFrame)MemberwiseClone();
    }

    public CameraFrame CopyTo(CameraFrame frame)
    {
        // A null destination is ignored, and null is returned.
        if(frame != null)
        {
            frame.Target = Target;
            frame.FOV = FOV;
            frame.Offset = Offset;
            frame.Radius = Radius;
            frame.Rotation = Rotation;
        }

        return frame;
    }

    /// <summary>
    /// All five channels use the same t, so 0 gives fromFrame and 1 gives toFrame.
    /// </summary>
    public void Lerp(CameraFrame fromFrame, CameraFrame toFrame, float t)
    {
        FOV = Mathf.Lerp(fromFrame.FOV, toFrame.FOV, t);
        Radius = Mathf.Lerp(fromFrame.Radius, toFrame.Radius, t);
        Rotation = SafeSlerp(fromFrame.Rotation, toFrame.Rotation, t);
        Target = Vector3.Lerp(fromFrame.Target, toFrame.Target, t);
        Offset = Vector3.Lerp(fromFrame.Offset, toFrame.Offset, t);
    }

    /// <summary>
    /// Separate factors let CameraController ease radius, rotation, target, FOV and offset on
    /// different curves.
    /// </summary>
    public void Lerp(CameraFrame fromFrame, CameraFrame toFrame, float radiusT, float rotT, float targetT, float fovT, float offsetT)
    {
        FOV = Mathf.Lerp(fromFrame.FOV, toFrame.FOV, fovT);
        Radius = Mathf.Lerp(fromFrame.Radius, toFrame.Radius, radiusT);
        Rotation = SafeSlerp(fromFrame.Rotation, toFrame.Rotation, rotT);
        Target = Vector3.Lerp(fromFrame.Target, toFrame.Target, targetT);
        Offset = Vector3.Lerp(fromFrame.Offset, toFrame.Offset, offsetT);
    }
           
    /// <summary>
    /// Blends the rotations per Euler axis with Mathf.LerpAngle, which takes the shorter way around
    /// each axis; e.g. x going from 350 to 10 at t = 0.5 gives 360, the same as 0, rather than 180.
    /// </summary>
    private Quaternion SafeSlerp(Quaternion a, Quaternion b, float t)
    {
        //Wrap the euler angles so that it will interpolate the short route
        Vector3 aE = a.eulerAngles;
        Vector3 bE = b.eulerAngles;
        // Negative angles are shifted by 360 so both inputs lie in the 0 to 360 range before
        // blending.
        if(aE.x < 0)
        {
            aE.x = aE.x + 360;
        }
        if(aE.y < 0)
        {
            aE.y = aE.y + 360;
        }
        if(aE.z < 0)
        {
            aE.z = aE.z + 360;
        }
        if(bE.x < 0)
        {
            bE.x = bE.x + 360;
        }
        if(bE.y < 0)
        {
            bE.y = bE.y + 360;
        }
        if(bE.z < 0)
        {
            bE.z = bE.z + 360;
        }

        //Interpolate
        Vector3 newE = Vector3.zero;
        newE.x = Mathf.LerpAngle(aE.x, bE.x, t);
        newE.y = Mathf.LerpAngle(aE.y, bE.y, t);
        newE.z = Mathf.LerpAngle(aE.z, bE.z, t);

        return Quaternion.Euler(newE);
    }
}

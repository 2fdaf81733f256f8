/*
 * Prepares a networked car's model. It parents the model at this object's origin and moves its
 * direct children to the RemoteCars layer. When NetworkedCarPhysics is present, each wheel slot
 * receives the first descendant whose name ends in "wheel_" or "tyre_" followed by that corner's
 * code.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class RemoteCarSetup : MonoBehaviour
{    
    public void AttachModel(GameObject model)
    {
        model.transform.parent = transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;

        foreach (Transform child in model.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("RemoteCars");
        }

        NetworkedCarPhysics physics = GetComponent<NetworkedCarPhysics>();
        if (physics != null)
        {
            GameObject[] nolo;
            // For example "x4_tyre_fl" matches. With no match the slot is set to null.
            nolo                            = FindChildrenByMask(".*(wheel|tyre)_fl$", model);
            physics.FrontLeftWheel          = nolo.Length > 0 ? nolo[0] : null;
            nolo                            = FindChildrenByMask(".*(wheel|tyre)_fr$", model);
            physics.FrontRightWheel         = nolo.Length > 0 ? nolo[0] : null;
            nolo                            = FindChildrenByMask(".*(wheel|tyre)_bl$", model);
            physics.BackLeftWheel           = nolo.Length > 0 ? nolo[0] : null;
            nolo                            = FindChildrenByMask(".*(wheel|tyre)_br$", model);
            physics.BackRightWheel          = nolo.Length > 0 ? nolo[0] : null;
        }
    }

    private void Spawned()
    {
    }

    /// <summary>
    /// A depth-first search in child order: a matching child is listed before its own matching
    /// descendants, so index 0 is the shallowest match on the first branch.
    /// </summary>
    private GameObject[] FindChildrenByMask(string mask, GameObject model)
    {
        List<GameObject> list = new List<GameObject>();

        foreach (Transform child in model.transform)
        {
            if (Regex.IsMatch(child.name, mask))
            {
                list.Add(child.gameObject);
            }

            list.AddRange(FindChildrenByMask(mask, child.gameObject));
        }

        return list.ToArray();
    }
}

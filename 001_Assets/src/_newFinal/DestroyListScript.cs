using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the objects made at run time for the object it sits on (the merged car meshes): they are destroyed with it.
/// </summary>
public class DestroyListScript : MonoBehaviour
{
    public List<Object> Objects = new List<Object>();

    private void OnDestroy()
    {
        foreach (Object obj in Objects)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        Objects.Clear();
    }
}

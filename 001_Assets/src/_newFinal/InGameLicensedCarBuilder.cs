/*
 * Builds a combined-mesh car from a prefab in the Cars bundle. BuildCar first creates the body
 * without its nose and the nose cone, then merges both into a full body. It also combines each of
 * four wheel and tyre pairs and copies the prefab's CarModel views, with cloned helmets, onto the
 * new parent. Every step calls the inherited CombineMeshes and then reads m_Meshes and m_Materials
 * straight away, so the steps rely on running one after another. Each generated mesh is added to
 * the Objects list of a DestroyListScript on the parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameLicensedCarBuilder : InGameCarBuilder
{
    /// <summary>
    /// Set by BuildCar. The build helpers add meshes to it, so they need it in place first.
    /// </summary>
    private DestroyListScript destroyer;

    protected string[] licensed_exclude_parts = {
        "wheel_bl", "wheel_br", "wheel_fl", "wheel_fr",
        "tyre_bl", "tyre_br", "tyre_fl", "tyre_fr",
        "helmet", "incar_body", "driver", "light_glow"
    };
    /// <summary>
    /// Adds the nose and front parts to the exclusions, so the no-nose body leaves out exactly what
    /// BuildNoseCone combines.
    /// </summary>
    protected string[] licensed_exclude_parts_and_nose = {
        "wheel_bl", "wheel_br", "wheel_fl", "wheel_fr",
        "tyre_bl", "tyre_br", "tyre_fl", "tyre_fr",
        "helmet", "incar_body", "driver", "light_glow", "x4_nose", "x4_front"
    };

    /// <summary>
    /// Loads "&lt;carName&gt;_x4_Lod" from the bundle and instantiates it. Returns null if the
    /// bundle is not available.
    /// </summary>
    public GameObject InstantiateCar(string carName)
    {
        var bundle = StaticDataLoader.Instance.GetBundle("Bundles/Cars.unity3d");
        if (bundle != null)
        {
            var prefab = bundle.Load(carName + "_x4_Lod") as GameObject;
            return Object.Instantiate(prefab) as GameObject;
        }
        return null;
    }

    public GameObject BuildCar(GameObject parent, string carName, int driverNo)
    {
        var bundle = StaticDataLoader.Instance.GetBundle("Bundles/Cars.unity3d");
        if (bundle != null)
        {
            var prefab = bundle.Load(carName + "_x4_Lod") as GameObject;
             
            return BuildCar(parent, prefab, driverNo);
        }
        return null;
    }

    public GameObject BuildCar(GameObject parent, GameObject car, int driverNo)
    {
        // 0 gives "01" and any other number "02", giving parent names such as "<car>_driver_01".
        var driverNumber = driverNo == 0 ? "01" : "02";
        if (parent == null)
        {
            parent = new GameObject(car.name + "_driver_" + driverNumber);
        }
        destroyer = parent.AddComponent<DestroyListScript>();
        if (car != null)
        {
            // Both partial bodies are parented first, because BuildFullBody combines relative to
            // the nose cone's parent, which must already be the new parent.
            var body_no_nc = BuildNoNoseBody(car);
            var body_nc = BuildNoseCone(car);
            body_no_nc.transform.parent = parent.transform;
            CarBuilder.SetLocalTransformToIdentity(body_no_nc);
            body_nc.transform.parent = parent.transform;
            CarBuilder.SetLocalTransformToIdentity(body_nc);
            var body = BuildFullBody(car, body_nc, body_no_nc);
            body.transform.parent = parent.transform;
            CarBuilder.SetLocalTransformToIdentity(body);
            MakeWheel(parent.transform, "bl", car);
            MakeWheel(parent.transform, "br", car);
            MakeWheel(parent.transform, "fl", car);
            MakeWheel(parent.transform, "fr", car);
            CarModel carModel = car.GetComponent<CarModel>();
            if (carModel != null)
            {
                CarModel carModelNew = parent.AddComponent<CarModel>();
                // Each view is cloned so the built car gets its own helmet instances, which are
                // then moved under the parent.
                carModelNew.ViewList = new CarModel.ViewData[carModel.ViewList.Length];
                for (int i = 0; i < carModel.ViewList.Length; ++i)
                {
                    CarModel.ViewData newData = (CarModel.ViewData)carModel.ViewList[i].Clone();
                    carModelNew.ViewList[i] = newData;
                    if (newData.helmetMesh != null)
                    {
                        CarBuilder.SetParent(newData.helmetMesh.gameObject, parent);
                    }
                }
                // Setting View clamps the index and refreshes if it differs from 0. Start on the
                // new CarModel refreshes again in any case.
                carModelNew.View = driverNo;
            }
        }
        return parent;
    }

    /// <summary>
    /// Merges the nose cone and no-nose body and creates one child per resulting mesh, named after
    /// its material plus "_models".
    /// </summary>
    private GameObject BuildFullBody(GameObject car, GameObject nose_cone, GameObject body)
    {
        GameObject parent = new GameObject("FullBody");
        CombineMeshes(nose_cone.transform.parent.gameObject, new GameObject[] { nose_cone, body }, null);
        for (int i = 0; i < m_Meshes.Count; i++)
        {
            Material mat = m_Materials[i];
            Mesh msh = m_Meshes[i];
            if (msh != null)
            {
                GameObject body_mesh = MakeGameObject(mat.name + "_models", msh, mat);
                body_mesh.transform.parent = parent.transform;
                CarBuilder.SetLocalTransformToIdentity(body_mesh);
            }
            destroyer.Objects.Add(msh);
        }

        return parent;
    }

    /// <summary>
    /// Combines the whole car except wheels, tyres, driver, helmet, glow and nose parts.
    /// </summary>
    private GameObject BuildNoNoseBody(GameObject car)
    {
        GameObject parent = new GameObject("NoNoseBody");
        CombineMeshes(car, new GameObject[] { car }, licensed_exclude_parts_and_nose);
        for (int i = 0; i < m_Meshes.Count; i++)
        {
            Material mat = m_Materials[i];
            Mesh msh = m_Meshes[i];
            if (msh != null)
            {
                GameObject body_mesh = MakeGameObject(mat.name + "_models", msh, mat);
                body_mesh.transform.parent = parent.transform;
                CarBuilder.SetLocalTransformToIdentity(body_mesh);
            }
            destroyer.Objects.Add(msh);
        }
        return parent;
    }

    private GameObject BuildNoseCone(GameObject car)
    {
        // Inactive renderers are included, so nose pieces are found even when hidden.
        MeshRenderer[] renderers = car.GetComponentsInChildren<MeshRenderer>(true);
        List<GameObject> list = new List<GameObject>();

        foreach (MeshRenderer rend in renderers)
        {
            if (rend.gameObject.name.Contains("x4_front") || rend.gameObject.name.Contains("x4_nose"))
            {
                list.Add(rend.gameObject);
            }
        }

        GameObject parent = new GameObject("NoseCone");
        CombineMeshes(car, list.ToArray(), null);
        for (int i = 0; i < m_Meshes.Count; i++)
        {
            Material mat = m_Materials[i];
            Mesh msh = m_Meshes[i];
            if (msh != null)
            {
                GameObject body_mesh = MakeGameObject(mat.name + "_models", msh, mat);
                body_mesh.transform.parent = parent.transform;
                CarBuilder.SetLocalTransformToIdentity(body_mesh);
            }
            destroyer.Objects.Add(msh);
        }

        return parent;
    }

    /// <summary>
    /// Looks up direct children "x4_tyre_&lt;id&gt;" and "x4_wheel_&lt;id&gt;" and combines both
    /// with the tyre's material. An object is made only when this yields exactly one mesh, and it
    /// copies the original wheel's local pose.
    /// </summary>
    private void MakeWheel(Transform parent, string id, GameObject car)
    {
        string tyreName = "x4_tyre_" + id;
        string wheelName = "x4_wheel_" + id;

        Transform tyre = car.transform.FindChild(tyreName);
        Transform wheel = car.transform.FindChild(wheelName);
        if (tyre != null && wheel != null)
        {
            CombineMeshes(wheel.gameObject, new GameObject[] { tyre.gameObject, wheel.gameObject }, null, tyre.gameObject.renderer.sharedMaterial);
            if (m_Meshes.Count == 1)
            {
                GameObject wheel1 = MakeGameObject("wheel_" + id, m_Meshes[0], m_Materials[0]);
                if (parent != null)
                {
                    wheel1.transform.parent = parent;
                    wheel1.transform.localPosition = wheel.localPosition;
                    wheel1.transform.localRotation = wheel.localRotation;
                    wheel1.transform.localScale = wheel.localScale;
                }
            }

            foreach (Mesh msh in m_Meshes)
            {
                destroyer.Objects.Add(msh);
            }
        }
    }
    
    /// <summary>
    /// Tries "x4_incar_driver_&lt;id&gt;" first, then "x4_incar_body_&lt;id&gt;", and creates one
    /// positioned child per combined mesh.
    /// </summary>
    private void MakeDriver(Transform parent, string id, GameObject car)
    {
        string driverName = "x4_incar_driver_" + id;
        Transform driver = car.transform.FindChild(driverName);
        if (driver == null)
        {
            driverName = "x4_incar_body_" + id;
            driver = car.transform.FindChild(driverName);
        }
        if (driver != null)
        {
            CombineMeshes(driver.gameObject, new GameObject[] { driver.gameObject }, null);
            for (int i = 0; i < m_Meshes.Count; i++)
            {
                var msh = m_Meshes[i];
                var mat = m_Materials[i];
                GameObject driver1 = MakeGameObject(mat.name + "_driver_" + id, msh, mat);
                if (parent != null)
                {
                    driver1.transform.parent = parent;
                    driver1.transform.localPosition = driver.localPosition;
                    driver1.transform.localRotation = driver.localRotation;
                    driver1.transform.localScale = driver.localScale;
                }
                destroyer.Objects.Add(msh);
            }
        }
    }
}

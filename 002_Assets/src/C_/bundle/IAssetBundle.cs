using System;
using UnityEngine;

// the assets of a loaded bundle
public interface IAssetBundle
{
    GameObject Instantiate(string assetName);

    UnityEngine.Object Load(string assetName);

    UnityEngine.Object Load(string assetName, Type typeInfo);

    UnityEngine.Object[] LoadAll();

    UnityEngine.Object[] LoadAll(Type typeInfo);
}

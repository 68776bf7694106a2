// Stand-in for REPOLib.Modules: network prefabs kept by name and spawned locally.
using System.Collections.Generic;
using UnityEngine;

namespace REPOLib.Modules;

public class PrefabRef { public GameObject Prefab; }

public static class NetworkPrefabs
{
    static Dictionary<string, PrefabRef> prefabs = new();
    public static void RegisterNetworkPrefab(GameObject prefab) => prefabs[prefab.name] = new() { Prefab = prefab };
    public static PrefabRef GetNetworkPrefabRef(string name) => prefabs.GetValueOrDefault(name);
    /// <summary>
    /// Instantiates locally even in a room, where REPOLib spawns through Photon.
    /// </summary>
    public static GameObject SpawnNetworkPrefab(PrefabRef prefabRef, Vector3 position, Quaternion rotation) =>
        Object.Instantiate(prefabRef.Prefab, position, rotation);
}

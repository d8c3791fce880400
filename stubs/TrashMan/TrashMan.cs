// Stand-in for the TrashMan object pool: spawn reuses a despawned instance of the prefab or instantiates one; despawn deactivates and keeps it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every prefab is pooled here without limits or culling, unlike TrashMan, whose recycle bins are
/// set up per prefab with optional instance limits and culling of despawned instances.
/// </summary>
public static class TrashMan
{
    static GameObject container;
    static readonly Dictionary<GameObject, Stack<GameObject>> despawned = new Dictionary<GameObject, Stack<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    static Transform Container()
    {
        if (container == null)
        {
            despawned.Clear();
            prefabOf.Clear();
            container = new GameObject("TrashMan");
            Object.DontDestroyOnLoad(container);
        }
        return container.transform;
    }

    public static GameObject spawn(GameObject prefab)
    {
        Container();
        Stack<GameObject> bin;
        GameObject instance = null;
        if (despawned.TryGetValue(prefab, out bin) && bin.Count > 0) instance = bin.Pop();
        if (instance == null)
        {
            instance = Object.Instantiate(prefab);
            prefabOf[instance] = prefab;
        }
        instance.transform.SetParent(null);
        instance.SetActive(true);
        return instance;
    }

    public static void despawn(GameObject instance)
    {
        GameObject prefab;
        var bins = Container();
        if (instance == null) return;
        if (!prefabOf.TryGetValue(instance, out prefab))
        {
            Object.Destroy(instance);
            return;
        }
        Stack<GameObject> bin;
        if (!despawned.TryGetValue(prefab, out bin)) despawned[prefab] = bin = new Stack<GameObject>();
        instance.SetActive(false);
        instance.transform.SetParent(bins);
        bin.Push(instance);
    }
}

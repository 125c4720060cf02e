using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of prefabs under this object, by prefab name. objectPrefabs holds one
/// entry per wanted copy.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public List<GameObject> objectPrefabs = new List<GameObject>();

    Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();

    public void PopulateThePool()
    {
        foreach (GameObject prefab in objectPrefabs)
        {
            PoolObject(MakeCopy(prefab));
        }
    }

    /// <summary>
    /// Hands out an inactive pooled copy; when none is left, null if onlyPooled, else a new copy.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        List<GameObject> list;
        if (pooledObjects.TryGetValue(objectType, out list))
        {
            while (list.Count > 0)
            {
                GameObject obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        if (onlyPooled)
        {
            return null;
        }
        GameObject prefab = objectPrefabs.Find(p => p.name == objectType);
        return prefab == null ? null : MakeCopy(prefab);
    }

    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        if (!pooledObjects.ContainsKey(obj.name))
        {
            pooledObjects.Add(obj.name, new List<GameObject>());
        }
        if (!pooledObjects[obj.name].Contains(obj))
        {
            pooledObjects[obj.name].Add(obj);
        }
    }

    GameObject MakeCopy(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = prefab.name;
        return obj;
    }
}

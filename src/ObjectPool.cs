using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named set of copies of one prefab, made at start and handed out again and again; an object goes
/// back to the pool when it is deactivated.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static Dictionary<string, ObjectPool> Pools = new Dictionary<string, ObjectPool>();

    public string poolName;
    public GameObject prefab;
    public int size = 20;

    List<GameObject> _objects = new List<GameObject>();

    void Awake()
    {
        Pools[poolName] = this;
        for (int i = 0; i < size; i++)
        {
            GameObject go = Instantiate(prefab, transform);
            go.SetActive(false);
            _objects.Add(go);
        }
    }

    void OnDestroy()
    {
        Pools.Remove(poolName);
    }

    /// <summary>
    /// An inactive object of the pool, placed and activated; null when all of them are out.
    /// </summary>
    public GameObject GetGameObject(Vector3 position)
    {
        foreach (GameObject go in _objects)
        {
            if (!go.activeSelf)
            {
                go.transform.position = position;
                go.SetActive(true);
                return go;
            }
        }
        return null;
    }
}

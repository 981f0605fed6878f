/*
 * Keeps one list of copies per prefab. Allocate hands out the first inactive copy, reactivated, or
 * makes a new one, so deactivating a copy returns it. Clean destroys every copy and forgets all
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

// Copies of prefabs made ahead and reused: an inactive copy is free.
public class ObjectPool : MonoBehaviour
{
	Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

	public void AddToPool(GameObject prefab, int count)
	{
		for(int i = 0; i < count; i ++)
		{
			CreateCopy(prefab).SetActive(false);
		}
	}

	public GameObject Allocate(GameObject prefab)
	{
		foreach(GameObject go in GetPool(prefab))
		{
			// Tests activeSelf, so a copy under an inactive parent can still be handed out.
			if(!go.activeSelf)
			{
				go.SetActive(true);
				return go;
			}
		}
		return CreateCopy(prefab);
	}

	public void Clean()
	{
		foreach(List<GameObject> pool in _pools.Values)
		{
			foreach(GameObject go in pool)
			{
				Destroy(go);
			}
		}
		_pools.Clear();
	}

	GameObject CreateCopy(GameObject prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		GetPool(prefab).Add(go);
		return go;
	}

	List<GameObject> GetPool(GameObject prefab)
	{
		if(!_pools.ContainsKey(prefab))
		{
			_pools[prefab] = new List<GameObject>();
		}
		return _pools[prefab];
	}
}

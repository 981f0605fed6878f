using UnityEngine;

// The one component of type T for the whole game, found or created on first use and kept across scenes.
public class DORMEZOSingleton<T> : MonoBehaviour where T : Component
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if(_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	protected void Awake()
	{
		_instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
}

using UnityEngine;

// MonoSingleton - a component of which one lives: Instance finds it in the scene or makes it, and calls Init on it once
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T sm_instance;

	public static T Instance
	{
		get
		{
			if (sm_instance == null)
			{
				sm_instance = FindObjectOfType(typeof(T)) as T;
				if (sm_instance == null)
				{
					sm_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				sm_instance.Init();
			}
			return sm_instance;
		}
	}

	public virtual void Init()
	{
	}
}

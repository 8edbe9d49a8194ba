/*
 * Gives each subclass T one shared instance. The getter returns the cached one, or else adopts the
 * single T found in the scene. Failing that, it destroys every duplicate found and makes a fresh T
 * on a new GameObject kept across scene loads. The setter overwrites the cache.
 */
using UnityEngine;

public class SingletonAsComponent<T> : MonoBehaviour
	where T : SingletonAsComponent<T>
{    
	private static T _Instance;
	
	public static T Instance
	{
		get
		{
			if (!_Instance)
			{
				T[] objects = FindObjectsOfType(typeof(T)) as T[];
				if (objects!=null)
				{
					if(objects.Length==1){
						_Instance=objects[0];
						return _Instance;
					}
					else if(objects.Length > 1)
					{
						Debug.LogError("You have more than one " +  typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
						foreach(T t in objects)
						{
								Destroy(t.gameObject);
						}
					}

				}
				GameObject instanceHolder = new GameObject(typeof(T).Name, typeof(T));
				_Instance = instanceHolder.GetComponent<T>();
			   
				DontDestroyOnLoad(_Instance.gameObject);
			}
			return _Instance;
		}
        set {
            _Instance = value;
        }
    }
}

/*
 * Lazy singleton for a MonoBehaviour type. Instance returns the cached object, or else finds one
 * in the scene, or else creates a GameObject named after the type and adds the component.
 * HasInstance checks only the cache.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T:MonoBehaviour {

	protected static T m_instance = null;

	static public T Instance {
		get {
			if (m_instance == null) {
				m_instance = (T) FindObjectOfType(typeof(T));
				if (m_instance == null) {
					GameObject gameObject = new GameObject();
					gameObject.name = typeof(T).ToString();
					m_instance = (T) gameObject.AddComponent(typeof(T));
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Access singleton instance.
	/// </summary>
	static public T Get {
		get {
			return Instance;
		}
	}
	
	/// <summary>
	/// Has instance already been created?
	/// </summary>
	static public bool HasInstance() {
		return m_instance != null;
	}
}

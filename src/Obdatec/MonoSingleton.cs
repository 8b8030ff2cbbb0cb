using UnityEngine;

namespace Obdatec.Extend{
	public interface SingletonInterface<T> {
		void init ();
	}

	/// <summary>
	/// Created on first use as a GameObject named after T, kept across scenes.
	/// </summary>
	public class MonoSingleton<T, I> : MonoBehaviour where T : MonoSingleton<T, I>, SingletonInterface<T>, new() {
		protected I mInterface;
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					GameObject go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
					instance.init();
				}
				return instance;
			}
		}
	}
}

// Stand-in for the Unity engine: the frame loop, messages, coroutines, cloning and destruction.
// Engine is the small host-facing part that Unity has no name for: the host steps frames, holds
// input, loads scenes and reads the quit flag through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<int> sceneLoader;
		public static bool quit;
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static HashSet<string> buttonsHeld = new HashSet<string>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		internal static int levelToLoad = -1;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Forgets every object without messages, and sets time, input and prefs back to a fresh start.
		/// </summary>
		public static void Reset(string prefsPath)
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			keysHeld.Clear();
			buttonsHeld.Clear();
			mouseHeld = quit = false;
			levelToLoad = -1;
			frame = 0;
			Time.time = 0f;
			Time.timeScale = 1f;
			AudioListener.volume = 1f;
			PlayerPrefs.Load(prefsPath);
		}

		public static void Step(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			foreach (Component c in LiveComponents())
				if (!c.started && c.awakeFrame < frame && Live(c)) {
					c.started = true;
					Call(c, "Start");
				}
			foreach (Component c in LiveComponents())
				if (c.started && Live(c)) Call(c, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (coroutines.Contains(co) && frame >= co.resumeFrame && Time.time >= co.resumeTime) Resume(co);
			foreach (Component c in LiveComponents())
				if (c.started && Live(c)) Call(c, "LateUpdate");
			EndFrame();
		}

		static void EndFrame()
		{
			for (int i = 0; i < destroyQueue.Count; i++) {
				if (destroyQueue[i].Value > Time.time) continue;
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i--);
				if (o is GameObject) DestroyGameObject((GameObject)o);
				else DestroyComponent((Component)o);
			}
			if (levelToLoad >= 0) {
				int level = levelToLoad;
				levelToLoad = -1;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null) DestroyGameObject(go);
				destroyQueue.Clear();
				sceneLoader(level);
			}
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy) list.AddRange(go.components);
			return list;
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy && !Pending(c) && !Pending(c.gameObject);
		}

		static bool Pending(Object o)
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue)
				if (ReferenceEquals(entry.Key, o) && entry.Value <= Time.time) return true;
			return false;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[key] = m;
			return m;
		}

		internal static void Call(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null) return;
			try {
				m.Invoke(c, null);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.ToString());
			}
		}

		internal static void Resume(Coroutine co)
		{
			coroutines.Remove(co);
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) return;
			bool more;
			try {
				more = co.routine.MoveNext();
			}
			catch (Exception e) {
				Debug.LogError(e.ToString());
				return;
			}
			if (!more) return;
			// Only WaitForSeconds holds a coroutine past the next frame. Any other yielded value,
			// including WaitForEndOfFrame or a nested coroutine, resumes in the next frame's
			// coroutine pass. Unity instead waits for the end of the frame or for the nested
			// coroutine to finish.
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeFrame = frame + 1;
			co.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
			coroutines.Add(co);
		}

		/// <summary>
		/// Sends Awake and OnEnable to what has become live under go, and OnDisable to what no longer is.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			bool live = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray()) {
				if (live && !c.awoken) {
					c.awoken = true;
					c.awakeFrame = frame;
					Call(c, "Awake");
				}
				bool enabled = live && c.IsEnabled && !c.destroyed;
				if (enabled != c.enabledNotified && c.awoken) {
					c.enabledNotified = enabled;
					Call(c, enabled ? "OnEnable" : "OnDisable");
				}
			}
			if (!live) coroutines.RemoveAll(co => co.owner.gameObject == go);
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enabledNotified) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			coroutines.RemoveAll(co => co.owner == c);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform child in go.transform) DestroyGameObject(child.gameObject);
			go.destroyed = go.transform.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		#region Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			Component originalComponent = original as Component;
			GameObject source = originalComponent != null ? originalComponent.gameObject : original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneObjects(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			Refresh(clone);
			return originalComponent != null ? map[originalComponent] : clone;
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) go.transform.Attach(parent);
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = go.Add(c.GetType());
			foreach (Transform child in source.transform) CloneObjects(child.gameObject, go.transform, map);
			return go;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			// Arrays of arrays and lists of lists pass here whenever their innermost element type
			// does, so they are cloned. Unity does not serialize nested arrays or lists.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
			FillEmpty(to);
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null || type.IsValueType || type == typeof(string)) return value;
			Object o = value as Object;
			if (o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			IList list = value as IList;
			if (list != null) {
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList copy = type.IsArray ? (IList)Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++) {
					object item = CopyValue(list[i], element, map);
					if (type.IsArray) copy[i] = item; else copy.Add(item);
				}
				return copy;
			}
			object instance = Activator.CreateInstance(type);
			CopyFields(value, instance, map);
			return instance;
		}

		/// <summary>
		/// Null serialized arrays, lists and serializable class fields start empty, as in Unity.
		/// </summary>
		internal static void FillEmpty(object target)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType || SerializableClass(t)) {
					object value = Activator.CreateInstance(t);
					f.SetValue(target, value);
					if (!t.IsGenericType) FillEmpty(value);
				}
			}
		}

		#endregion
	}
}

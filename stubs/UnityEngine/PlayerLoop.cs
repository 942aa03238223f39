// Stand-in for Unity's player loop: calls Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy
// (private methods too), resumes coroutines, delivers SendMessage, destroys at the end of the frame
// and loads scenes. Host.cs is the API the start and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		internal static string pendingScene;

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject[] SceneObjects() { return objects.ToArray(); }

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			pendingScene = null;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		static MethodInfo Match(Type type, string name, object value, bool hasValue)
		{
			MethodInfo noArgs = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (noArgs == null) noArgs = m; continue; }
				if (!hasValue) continue;
				Type pt = ps[0].ParameterType;
				if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
			}
			return noArgs;
		}

		internal static object CallMethod(MonoBehaviour target, string name, object value, bool hasValue)
		{
			MethodInfo m = Match(target.GetType(), name, value, hasValue);
			if (m == null) return null;
			try
			{
				return m.Invoke(m.IsStatic ? null : target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static bool Call(MonoBehaviour target, string name)
		{
			if (Methods(target.GetType(), name).Length == 0) return false;
			object result = CallMethod(target, name, null, false);
			if (result is IEnumerator && target && target.gameObject.activeInHierarchy) target.StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static bool Deliver(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || Match(mb.GetType(), name, value, true) == null) continue;
				received = true;
				object result = CallMethod(mb, name, value, true);
				if (result is IEnumerator && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)result);
			}
			return received;
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			Call(mb, "Awake");
			if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(root.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.gameObject);
				for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
			}
			return list;
		}

		internal static void Activate(GameObject root)
		{
			if (!root.activeInHierarchy) return;
			foreach (GameObject go in Subtree(root))
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) Wake(c);
			}
		}

		internal static void ActiveChanged(GameObject root, bool nowActive)
		{
			foreach (GameObject go in Subtree(root))
			{
				if (go != root && !go.activeSelf) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (nowActive)
					{
						if (!c.awoken) Wake(c);
						else if (mb != null && mb.enabledValue) Call(mb, "OnEnable");
					}
					else if (mb != null && mb.awoken)
					{
						if (mb.enabledValue) Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !b.gameObject.activeInHierarchy) return;
			if (!mb.awoken) Wake(mb);
			else Call(mb, b.enabledValue ? "OnEnable" : "OnDisable");
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				for (int i = go.transform.childCount - 1; i >= 0; i--) DestroyNow(go.transform.GetChild(i).gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) Dispose(c, active);
				go.transform.SetParent(null, false);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				Dispose(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void Dispose(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabledValue) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.destroyed) list.Add(mb);
				}
			}
			return list;
		}

		static void Phase(List<MonoBehaviour> behaviours, string name)
		{
			foreach (MonoBehaviour mb in behaviours)
				if (mb.started && mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, name);
		}

		static void Resume(List<MonoBehaviour> behaviours, bool endOfFrame)
		{
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (c.Ready(endOfFrame)) c.Advance();
			}
		}

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			List<MonoBehaviour> behaviours = Running();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.started || !mb.enabledValue || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			behaviours = Running();
			// FixedUpdate runs exactly once per frame here, whatever dt is, whereas Unity runs it
			// on a fixed timestep, zero or more times per frame.
			Phase(behaviours, "FixedUpdate");
			Phase(behaviours, "Update");
			Resume(behaviours, false);
			Phase(behaviours, "LateUpdate");
			Resume(Running(), true);
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray())
			{
				if (pair.Value > Time.time) continue;
				destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
			if (pendingScene != null) LoadPendingScene();
		}

		static void LoadPendingScene()
		{
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			SceneManager.Loaded(scene);
		}
	}
}

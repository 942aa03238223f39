// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the component side of GameObject's API, enabled
// state, coroutines and Invoke; the message loop that calls them is in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awoken, started;

		public GameObject gameObject { get { return gameObjectValue; } }

		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }

		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

		public bool CompareTag(string tag) { return gameObjectValue.tag == tag; }

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }

		public Component GetComponent(string type) { return gameObjectValue.GetComponent(type); }

		public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }

		public void BroadcastMessage(string methodName) { gameObjectValue.BroadcastMessage(methodName); }

		public void BroadcastMessage(string methodName, object parameter) { gameObjectValue.BroadcastMessage(methodName, parameter); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, parameter, options); }

		public void SendMessageUpwards(string methodName) { gameObjectValue.SendMessageUpwards(methodName); }

		public void SendMessageUpwards(string methodName, object value) { gameObjectValue.SendMessageUpwards(methodName, value); }

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObjectValue.SendMessageUpwards(methodName, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Host.Invocation> invocations = new List<Host.Invocation>();
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = PlayerLoop.CallMethod(this, methodName, value, true) as IEnumerator;
			return routine != null ? StartCoroutine(routine) : null;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.routine == routine) c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { invocations.Add(new Host.Invocation(methodName, Time.time + time, -1f)); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Host.Invocation(methodName, Time.time + time, repeatRate)); }

		public void CancelInvoke() { invocations.Clear(); }

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }

		public bool IsInvoking(string methodName) { return invocations.Exists(i => i.methodName == methodName); }

		public bool IsInvoking() { return invocations.Count > 0; }

		public static void print(object message) { Debug.Log(message); }
	}
}

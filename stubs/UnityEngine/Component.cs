// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the component side of GameObject's API, enabled
// state and coroutines; the message loop that calls them is in PlayerLoop.cs.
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

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }

		public void SendMessageUpwards(string methodName, object value) { gameObjectValue.SendMessageUpwards(methodName, value); }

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
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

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
			if (routine == null) return null;
			Coroutine c = StartCoroutine(routine);
			if (c != null) c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}
	}
}

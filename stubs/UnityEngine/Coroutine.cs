// Stand-in for Unity's coroutines and yield instructions: a coroutine runs at once to its first yield, then
// resumes after Update (null, WaitForSeconds in scaled time, a nested routine or Coroutine, a
// CustomYieldInstruction or AsyncOperation) or at the end of the frame (WaitForEndOfFrame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public int priority;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeTime;
		int yieldFrame;
		bool atEndOfFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (atEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount == yieldFrame) return false;
			if (Time.time < resumeTime) return false;
			Coroutine c = waitingOn as Coroutine;
			if (c != null) return c.done;
			CustomYieldInstruction custom = waitingOn as CustomYieldInstruction;
			if (custom != null) return !custom.keepWaiting;
			AsyncOperation op = waitingOn as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		internal void Advance()
		{
			waitingOn = null;
			atEndOfFrame = false;
			resumeTime = 0f;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				// An exception from MoveNext is not caught in Advance, so from StartCoroutine it
				// reaches the caller; Unity logs it and ends the coroutine instead.
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				object current = top.Current;
				yieldFrame = Time.frameCount;
				if (current is IEnumerator && !(current is CustomYieldInstruction))
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				else if (current is WaitForEndOfFrame) atEndOfFrame = true;
				else waitingOn = current;
				return;
			}
		}
	}
}

using System.Collections.Generic;

// Radio's queue of clip names waiting to be played.
public class RadioList
{
	/// <summary>
	/// Static, so every window shares one flag, and disabling any copy clears it.
	/// </summary>
	Queue<string> list = new Queue<string>();

	public bool Empty()
	{
		return list.Count == 0;
	}

	// queue the clip unless it is already waiting
	public void AddDifferent(string s)
	{
		if (list.Contains(s)) return;
		list.Enqueue(s);
	}

	public void Clear()
	{
		list.Clear();
	}

	public string Get()
	{
		// An empty queue gives an empty string instead of the exception Dequeue throws.
		if (list.Count == 0) return string.Empty;
		return list.Dequeue();
	}
}

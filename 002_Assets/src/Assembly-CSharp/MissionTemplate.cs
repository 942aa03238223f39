using UnityEngine;

/// <summary>
/// Main class for a mission, manages loading of campaign tasks.
/// 
/// Dependent Objects:
/// - Task 1..n
/// 
/// Dependent Code:
/// - TaskTemplate.cs
/// </summary> 

public class MissionTemplate : MonoBehaviour {
	
	public bool bombs;
	public GameObject[] tasks; //the task child objects collected by LoadTasks
	public string briefing = "";
	
	public int GetTasksNum()
	{
		// Needs tasks to be set first, either by LoadTasks or in the inspector.
		return tasks.Length;
	}
	
	public TaskTemplate GetTaskTemplate(int i)
	{
		if(tasks == null) return null;
		if(i < 0 || i >= tasks.Length) return null;
		return tasks[i].GetComponent<TaskTemplate>();
	}
	
	/// <summary>
	/// The first pass counts TaskTemplate children to size the array, and the second fills it in
	/// child order. With no such child, tasks keeps its previous value.
	/// </summary>
	public void LoadTasks()
	{
		int loadedTasks = 0;
		foreach(Transform t in transform)
		{
			if(t != null)
			{
				if(t.GetComponent<TaskTemplate>() != null)
				{
					loadedTasks++;
				}
			}
		}
		if(loadedTasks < 1)
			return;
		
		tasks = new GameObject[loadedTasks];
		int i = 0;
		foreach(Transform t in transform)
		{
			if(t != null)
			{
				if(t.GetComponent<TaskTemplate>() != null)
				{
					// UpdateName runs before the first task's name is copied, so the mission takes
					// the updated name.
					t.gameObject.SendMessage("UpdateName");
					if(i == 0) name = "Mission_"+t.gameObject.name;
					tasks[i++] = t.gameObject;
				}
			}
		}
		
	}
	
	void OnEnable() {
		Debug.Log("+++ MissionTemplate.OnEnable");
	}
	
	void OnDisable() {
		Debug.Log("+++ MissionTemplate.OnDisable");
		
	}
}

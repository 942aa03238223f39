/*
 * Describes one mission objective and decides, on request, whether it has been completed or
 * failed. GetCount and GetMax read live counters from train, convoy, bridge, factory or squadron
 * state, in that order of priority; Evaluate compares them and caches the outcome, which stays
 * fixed until Reset. GetText builds the progress line shown while the task is unresolved.
 */
using UnityEngine;
using System;

[Serializable]
public class Task {
	public eTask type;
	public eqType eType;
	public int num;
	public Squadron squadron;
	public bool convoy;
	public bool train;
	public bool bridge;
	public bool factory;
	public bool airfield;
	public bool aa;
	
	eTaskResult result;
	
	public void Reset() {
		result = eTaskResult.none;
	}

	/// <summary>
	/// Evaluates only while no result is stored and evaluate is true; otherwise returns the cached
	/// value.
	/// </summary>
	public eTaskResult GetResult(bool evaluate) {
		if(result == eTaskResult.none) {
			if(evaluate) {
				Evaluate();
			}
		}
		return result;
	}
	
	public string GetReason() {
		if(type == eTask.protectFriend)
			return Trl.Get("tFailReason");
		
		return string.Empty;
	}
	
	public int GetCount() {
		if(train)
			return TrainSetup.currentCars;
		else if(convoy)
			return ConvoySetup.currentCars;
		else if(bridge)
			return Bridge.count;
		else if(factory || airfield)
			return Factory.count;
		else if(aa)
			return Factory.count;
		else if(squadron != null)
			return squadron.GetCount();
		else
			return 0;
	}
	
	public int GetMax() {
		if(train)
			return TrainSetup.maxCars;
		else if(convoy)
			return ConvoySetup.maxCars;
		else if(bridge)
			return 1;
		else if(factory || airfield)
			return Factory.max;
		else if(aa)
			return Factory.max;
		else
			return num;
	}
	
	void Evaluate() {
		// For tasks with none of the flags set, GetMax returns num itself, so num is unchanged.
		num = GetMax();
		
		if(type == eTask.destroyEnemy) {
			EvaluateDestroy(GetCount());
		} else if(type == eTask.protectFriend) {
			EvaluateProtect(GetCount());
		} else {
			result = eTaskResult.completed;
		}
	}
	
	void EvaluateDestroy(int count) {
		if(count <= 0) {
			result = eTaskResult.completed;

			Radio.Message(eRadio.objectiveFulfilled);
		}
	}
	
	void EvaluateProtect(int count) {
		// Fails below half the maximum, rounded down, or at zero. Example: num 5 gives 2, so 1
		// remaining fails and 2 passes.
		if(count < num / 2 || count < 1) {
			result = eTaskResult.failed;
			
			if(MissionGenerator.IsOurBaseMission())
				Radio.Message(eRadio.missionFailedBaseDestroyed);
			else
				Radio.Message(eRadio.missionFailedProtect);
		}
	}
	
	public string GetText() {
		if(result != eTaskResult.none)
			return string.Empty;
		
		string s = TaskTemplate.GetTaskText(type, eType);
		
		if(s == string.Empty) return string.Empty;
	
		// Destroy tasks show how many are gone, e.g. max 6 with 2 left gives 4/6; others show how
		// many remain.
		if(type == eTask.destroyEnemy) {
			return s + " " + (GetMax() - GetCount()) + "/" + GetMax();
		} else {
			return s + " " + GetCount() + "/" + GetMax();
		}
	}
}

using UnityEngine;

// Road vehicles: the convoys (ConvoySetup) and trains (TrainSetup) that drive the mission's road.
public static class RoadVehicle
{
	// At mission start: the car counters go back to their start values, so the new mission's convoy and
	// train tasks do not read the last mission's destroyed cars before their own are spawned.
	public static void Reset()
	{
		ConvoySetup.maxCars = 1;
		ConvoySetup.currentCars = 1;
		TrainSetup.maxCars = 1;
		TrainSetup.currentCars = 1;
	}
}

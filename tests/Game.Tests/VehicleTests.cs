/*
 * Checks that track vehicles pick their track and next node and drive towards it, and that a
 * vehicle with no track removes its own component.
 */
using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
	/// <summary>
	/// Builds a separate transform for each position, in the order given, to serve as a track's
	/// points.
	/// </summary>
	static Transform[] Points(params Vector3[] positions)
	{
		Transform[] points = new Transform[positions.Length];
		for (int i = 0; i < positions.Length; i++)
		{
			points[i] = new GameObject("point" + i).transform;
			points[i].position = positions[i];
		}
		return points;
	}

	[Fact]
	public void VehicleDrivesToTheNextTrackPoint()
	{
		Track track = Add<Track>("track");
		track.point = Points(new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(100, 0, 100));
		TrackVehicle car = Add<TrackVehicle>("car");
		Frames(1);
		// On the first frame point 0 is hidden and the car aims at point 1.
		Assert.False(track.point[0].gameObject.activeSelf);
		Assert.Same(track.point[1], car.node);
		Frames(90);
		// The path runs straight along z, so after 90 frames the car is 20 to 40 along it with x
		// still near 0.
		Assert.InRange(car.transform.position.z, 20f, 40f);
		Assert.InRange(Mathf.Abs(car.transform.position.x), 0f, 0.5f);
		Frames(300);
		Assert.Same(track.point[2], car.node);
	}

	[Fact]
	public void BoatTakesTheNeutralTrackAndCarTurnsTowardsItsNode()
	{
		TrackBoat ours = Add<TrackBoat>("our track");
		ours.ourShip = true;
		ours.point = Points(new Vector3(0, 0, 0), new Vector3(0, 0, 1000));
		TrackBoat neutral = Add<TrackBoat>("neutral track");
		neutral.point = Points(new Vector3(0, 0, 0), new Vector3(1000, 0, 0), new Vector3(1000, 0, 1000));
		TrackVehicleBoat boat = Add<TrackVehicleBoat>("boat");
		Frames(1);
		// The boat skips the track marked ourShip and takes the neutral one, whose next point lies
		// along x.
		Assert.Same(neutral, boat.track);
		Assert.Same(neutral.point[1], boat.node);
		Frames(60);
		Assert.True(boat.transform.position.x > 5f);
	}

	[Fact]
	public void VehicleWithoutTrackRemovesItself()
	{
		TrackVehicle car = Add<TrackVehicle>("car");
		Frames(2);
		// With no track in the scene, the TrackVehicle component is gone within two frames.
		Assert.Null(car.gameObject.GetComponent<TrackVehicle>());
	}
}

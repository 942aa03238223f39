/*
 * Builds a flat cubic Bézier path through a set of transforms and samples it per segment.
 * CalculateSpline must run first: it fills the parallel arrays pos (points at y 0), dir (unit
 * tangents) and par (per-segment sector count and handle length) that every query reads. Segment i
 * runs from pos[i] to pos[i+1].
 */
using UnityEngine;

public class SplineCurve : MonoBehaviour {
	public Vector3[] pos;
	public Vector3[] dir;
	public Vector2[] par;
	
	public int SegmentsNum() {
		return pos.Length - 1;
	}
	
	/// <summary>
	/// Adds each segment's sector count, truncating the running total at every step, and skips the
	/// last par entry because it duplicates the previous one. Example: x values 3.4 and 2.7 give 3,
	/// then (int)5.7 = 5.
	/// </summary>
	public int SectorsNum() {
		int sectors = 0;
		for(int i = 0;i < par.Length - 1;i++) {
			sectors = (int)(sectors + par[i].x);
		}
		return sectors;
	}
	
	public int Sectors(int i) {
		return (int)par[i].x;
	}
	
	/// <summary>
	/// Needs at least two points, since the end tangents and the final par copy read a neighbour.
	/// </summary>
	public void CalculateSpline(Transform[] point) {
		pos = new Vector3[point.Length];
		dir = new Vector3[point.Length];
		par = new Vector2[point.Length];
		
		int i = 0;
		for(i = 0;i < point.Length;i++) {
			pos[i] = point[i].position;
			pos[i].y = 0;
		}
		
		for(i = 0;i < point.Length;i++) {
			dir[i] = GetForwardControlPointDir(i);
		}
		
		// x is the sector count and y the control handle length. Example: len 230 gives sec 57 +
		// 10 = 67, so x is about 3.43 (Sectors returns 3) and y about 76.7.
		for(i = 0;i < point.Length - 1;i++) {
			float len = (pos[i] - pos[i+1]).magnitude;
			float sec = 57.0f + len / 23;
			
			par[i] = new Vector2(len / sec, len / 3);
		}
		// After the loop i is the last index, so the final point reuses the previous segment's
		// values.
		par[i] = par[i-1];
	}
	
	/// <summary>
	/// Setting both ends' tangents to the chord puts both control points on the chord, so segment i
	/// becomes a straight line.
	/// </summary>
	public void MakeBridge(int i) {
		dir[i] = (pos[i+1] - pos[i]).normalized;
		dir[i+1] = dir[i];
	}
	
	static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        t = Mathf.Clamp01(t);
        float OneMinusT = 1f - t;
        return
            OneMinusT * OneMinusT * OneMinusT * p0 +
            3f * OneMinusT * OneMinusT * t * p1 +
            3f * OneMinusT * t * t * p2 +
            t * t * t * p3;
    }

    static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        t = Mathf.Clamp01(t);
        float OneMinusT = 1f - t;
        return
            3f * OneMinusT * OneMinusT * (p1 - p0) +
            6f * OneMinusT * t * (p2 - p1) +
            3f * t * t * (p3 - p2);
    }
	
	/// <summary>
	/// End points take the chord to their only neighbour. Inner points turn both unit chords to a
	/// common side, average them and turn back, giving the direction that bisects the corner; for
	/// collinear points along +x the result is +x.
	/// </summary>
	Vector3 GetForwardControlPointDir(int i) {
        i = Mathf.Clamp(i, 0, pos.Length - 1);
        if (i == 0) {
            return (pos[1] - pos[0]).normalized;
        } else if (i == pos.Length - 1) {
            return (pos[i] - pos[i - 1]).normalized;
        }
		
        Vector3 ret = (pos[i + 1] - pos[i]).normalized;
		Vector3 rev = (pos[i - 1] - pos[i]).normalized;
		
		ret = Rotate90L(ret);
		rev = Rotate90R(rev);
		
        return Rotate90R((ret + rev).normalized);
    }
	
	/// <summary>
	/// Turns a vector a quarter turn clockwise about the y axis seen from above: +z becomes +x, and
	/// y is kept.
	/// </summary>
	public Vector3 Rotate90R(Vector3 v) {
		float x = v.x;
		v.x = v.z;
		v.z = -x;
		
		return v;
	}
	
	/// <summary>
	/// Counter-clockwise counterpart of Rotate90R: +x becomes +z.
	/// </summary>
	public Vector3 Rotate90L(Vector3 v) {
		float x = v.x;
		v.x = -v.z;
		v.z = x;
		
		return v;
	}
	
	/// <summary>
	/// Both inner control points use segment i's handle length, pushed along the tangents at each
	/// end; t is clamped to 0..1.
	/// </summary>
	public Vector3 GetPoint(int i, float t) {
		return GetPoint(pos[i],	pos[i] + dir[i] * par[i].y,	pos[i+1] - dir[i+1] * par[i].y,	pos[i+1], t);
    }
    
	public Vector3 GetVelocity (int i, float t) {
		return GetFirstDerivative(pos[i],
			pos[i] + dir[i] * par[i].y,
			pos[i+1] - dir[i+1] * par[i].y,
			pos[i+1], t
		);
    }

    public Vector3 GetDirection (int i, float t) {
        return GetVelocity(i, t).normalized;
    }
	
	/// <summary>
	/// Because pos and dir lie in the y 0 plane, this gives the horizontal right-hand side of
	/// travel.
	/// </summary>
	public Vector3 GetRight (int i, float t) {
        return Rotate90R(GetVelocity(i, t).normalized);
    }
}

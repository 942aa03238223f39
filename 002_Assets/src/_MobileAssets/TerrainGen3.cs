/*
 * Builds a terrain mesh over a 16000 by 16000 square centred on the origin by splitting triangles
 * at the midpoint of their longest edge until the heightmap is followed closely enough. Init takes
 * the height weights from TerrainHeight. GenNewMesh then refines two starting triangles in the
 * vr/tr working buffers, copies them into the final vertex, uv, colour and index arrays, and
 * optionally flips diagonals. UpdateMesh builds the Mesh from those arrays, paints rock and forest
 * from its normals and places trees. UpdateMeshCollider runs last because it reads the mesh that
 * UpdateMesh created.
 */
using UnityEngine;

public class TerrainGen3 : MonoBehaviour {
    public int trianglesCount;
    public Vector3 scale;
    public float sizeMax = 500;
    public float sizeMin = 100;
    public float scaleHM = 1f;
    public Vector2 offsetHM;
    public Vector3 forest = new Vector3(1f, 0.0f, -1f);
    public bool createTangent;
    public Texture2D hmap, forestMap;
    Vector3[] vertices;
    float[] verticesY;
    Vector2[] uv;
    Color[] colors;
    int[] triangles;
    int vert;

    public Mesh mesh;

    public void Start() {
        Init();
    }

    public float rockOnSlope = 0.96f;

    /// <summary>
    /// Reads mesh.normals, so it must run after RecalculateNormals. The field is set to 0.82 on
    /// every call, replacing any value set on the component. A vertex steeper than that (normal.y
    /// below 0.82) and above height 0 becomes rock. Otherwise, blue above 0.3 places trees through
    /// ForestGenerator, dense when above 0.8, and becomes full forest, while a smaller non-zero
    /// blue is cleared. The random green tint is kept only on vertices that are neither rock nor
    /// forest.
    /// </summary>
    public void GenerateRockOnSlopes() {
        rockOnSlope = 0.82f;
        Vector3[] normals = null;

        normals = mesh.normals;

        for (int i = 0; i < vIndex; i++) {
            colors[i].g = Random.Range(0.0f, 0.1f);
            if (normals[i].y < rockOnSlope && vertices[i].y > 0) {
                colors[i].g = 0;
                colors[i].r = 1;
            }
            else if (colors[i].b > 0.3f) {
                ForestGenerator.AddTreesAroundPos(vertices[i], (colors[i].b > 0.8f));
                colors[i].g = 0;
                colors[i].b = 1;
            }
            else if (colors[i].b > 0) {
                colors[i].b = 0;
            }
        }
        mesh.colors = colors;
        mesh.vertices = vertices;
        mesh.normals = normals;

    }

    public void Init() {
        // scale holds the weights SetupVertex applies to the heightmap's red, green and blue
        // channels.
        scale = TerrainHeight.InitHValues();

        GenNewMesh();
        UpdateMeshCollider();
    }

    void UpdateMesh() {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf == null) {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        // Assigning a fresh Mesh and then reading sharedMesh yields that same new instance, so the
        // mesh from a previous call is not edited in place.
        mf.mesh = new Mesh();
        mesh = mf.sharedMesh;
        mesh.Clear();

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.colors = colors;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        GenerateRockOnSlopes();
        // SendMessage passes the finished mesh to a CreateTangent method on this GameObject's
        // components.
        if (createTangent)
            gameObject.SendMessage("CreateTangent", mesh);
    }

    void UpdateMeshCollider() {
        MeshCollider mc = GetComponent<MeshCollider>();
        if (mc == null) {
            Debug.LogError("MeshCollider not found!");
            return;
        }
        mc.sharedMesh = mesh;
    }

    float offHM;

    public void GenNewMesh() {
        // Centres the sampled window: scaleHM 0.5 gives offHM 0.25, so the heightmap is sampled
        // over 0.25..0.75 on each axis.
        offHM = (1 - scaleHM) / 2;

        vr = new Vector3[64000];
        tr = new int[64000];
        // used marks triangles already cut in the current pass; triangle starts are multiples of
        // 3, so only those entries are reset.
        used = new bool[64000];
        int i = 0;
        for (i = 0; i < 64000; i += 3) {
            tr[i] = -1;
            used[i] = false;
        }
        // Triangles (0,3,1) and (3,0,2) cover the square and share the diagonal 0-3 in opposite
        // directions.
        vr[0] = new Vector3(-8000, 0, -8000);
        vr[1] = new Vector3(8000, 0, -8000);
        vr[2] = new Vector3(-8000, 0, 8000);
        vr[3] = new Vector3(8000, 0, 8000);
        tr[0] = 0;
        tr[1] = 3;
        tr[2] = 1;
        tr[3] = 3;
        tr[4] = 0;
        tr[5] = 2;

        vIndex = 4;
        tIndex = 6;

        // Each pass visits triangles below tEnd, which is tIndex at the start of the pass, so
        // triangles appended by Cut wait for the next pass. A pass that cuts nothing ends
        // refinement, and no new pass starts once tIndex exceeds 30000.
        int t = -3;
        int found = 0;
        int tEnd = tIndex;
        while (true) {
            t += 3;
            if (t >= tEnd) {
                if (found < 1) break;
                found = 0;
                tEnd = tIndex;
                t = 0;
                if (tIndex > 30000) {
                    break;
                }
                for (i = 0; i < 64000; i += 3) {
                    used[i] = false;
                }
            }

            if (used[t]) continue;

            // point keeps the interpolated height of the edge midpoint, which CutTriangles needs
            // to recognise the edge. SetupVertex moves vr[vIndex].y onto the heightmap and records
            // the gap in error.
            point = FindNewVertex(t);
            vr[vIndex] = point;

            SetupVertex(vIndex, false);

            // A rejected edge leaves vIndex unchanged, so the next candidate overwrites this slot.
            if (!CanBreakEdge(t, Distance(vr[vIndex]))) continue;

            if (CutTriangles(point, vIndex)) {
                found++;
                vIndex++;
            }
        }

        vertices = new Vector3[vIndex];
        uv = new Vector2[vIndex];
        colors = new Color[vIndex];
        triangles = new int[tIndex];

        for (i = 0; i < vIndex; i++) {
            SetupVertex(i, true);
        }

        if (flip)
            for (t = 0; t < tIndex; t += 3) {
                int t2 = FindConnectedTriangle(t);
                if (t2 >= 0) {
                    FlipIfNeeded(t, t2);
                }
            }

        for (t = 0; t < tIndex; t++) {
            triangles[t] = tr[t];
        }

        trianglesCount = tIndex / 3;

        UpdateMesh();
    }

    Vector3[] vr;
    int[] tr;
    bool[] used;
    Vector3 point;

    public int vIndex;
    public int tIndex;

    public bool flip;
    float error;
    public float length;
    public float errorMul = 50f;

    /// <summary>
    /// Maps x and z from -8000..8000 to 0..1 before the zoom and offsets. The height is the
    /// weighted channel sum, floored at 0 and lowered by 4, so it is never below -4. With full
    /// false only vr's height changes; with full true the final vertex, colour and uv are written
    /// instead.
    /// </summary>
    public void SetupVertex(int i, bool full) {
        // x,z from -8000/8000

        float x = 0.5f + (vr[i].x / 16000);
        float z = 0.5f + (vr[i].z / 16000);

        Color c = hmap.GetPixelBilinear(x * scaleHM + offsetHM.x + offHM, z * scaleHM + offsetHM.y + offHM);

        float h = Mathf.Max(0, c.r * scale.x + c.g * scale.y + c.b * scale.z) - 4;
        error = h - vr[i].y;
        if (!full) {
            vr[i].y = h;
        }

        if (!full) return;

        Color cForest = forestMap.GetPixelBilinear(x * scaleHM + offsetHM.x + offHM, z * scaleHM + offsetHM.y + offHM);
        // With the default forest weights (1, 0, -1) this is red minus blue, clamped to 0..1.
        float forest = Mathf.Clamp(cForest.r * this.forest.x + cForest.g * this.forest.y + cForest.b * this.forest.z, 0, 1);

        // in water - no forest
        if (h < 5) forest = 0;

        // Alpha rises from 0 at h = -4 to 1 at h = 16; for example, h = 6 gives 0.5.
        colors[i] = new Color(0, 1, forest,
            Mathf.Min((h + 4) / 20, 1));

        vertices[i] = vr[i];

        // The mesh flattens negative heights to 0, while vr keeps them.
        vertices[i].y = Mathf.Max(h, 0);

        // The UV runs from -7.7 to 7.7 across the square, so the texture repeats 15.4 times per
        // side.
        uv[i] = new Vector2(
           vr[i].x,
            vr[i].z
            ) * 15.4f / 16000;
    }

    /// <summary>
    /// t2 shares t's first edge reversed, so t0-t1 is the diagonal and t2r, t3r are the opposite
    /// vertices. The diagonal is swapped when its ends differ in height at least as much as the
    /// opposite pair: heights 10 and 30 (d1 = 20) against 15 and 18 (d2 = 3) flip. The new pair
    /// again share their first edge in reverse, so FindConnectedTriangle still pairs them.
    /// </summary>
    public void FlipIfNeeded(int t, int t2) {
        int t0 = tr[t];
        int t1 = tr[t + 1];
        int t2r = tr[t + 2];

        int t3r = tr[t2 + 2];

        float d1 = Mathf.Abs(vertices[t0].y - vertices[t1].y);
        float d2 = Mathf.Abs(vertices[t2r].y - vertices[t3r].y);

        // not flip if keeping heigth at max
        if (d1 < d2) return;

        // flip
        tr[t] = t2r;
        tr[t + 1] = t3r;
        tr[t + 2] = t1;

        tr[t2] = t3r;
        tr[t2 + 1] = t2r;
        tr[t2 + 2] = t0;
    }

    /// <summary>
    /// With sizeMax 500, a point at distance 3000 (height included) gives 500 + 800/4 = 700.
    /// </summary>
    public float Distance(Vector3 v) {
        // Further away - go further
        return sizeMax + Mathf.Max(0, v.magnitude - 2200) / 4;
    }

    /// <summary>
    /// Uses length and error left by the latest FindNewVertex and SetupVertex calls; t is not read.
    /// Each unit of height error lowers the required length by errorMul: with limit 700, error 2
    /// and errorMul 50, the length must exceed 600.
    /// </summary>
    public bool CanBreakEdge(int t, float limit) {
        if (length < sizeMin) return false;
        return
            length > limit - Mathf.Abs(error) * errorMul;
    }

    /// <summary>
    /// Finds the neighbour whose first edge is t's first edge reversed, scanning all triangles;
    /// returns -1 when there is none.
    /// </summary>
    public int FindConnectedTriangle(int t) {
        for (int i = 0; i < tIndex; i += 3) {
            if (t != i && tr[t] == tr[i + 1] && tr[t + 1] == tr[i])
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Ties favour v0-v2, then v0-v1; the chosen edge's length is stored in length for
    /// CanBreakEdge.
    /// </summary>
    public Vector3 FindNewVertex(int t) {
        Vector3 v0 = vr[tr[t]];
        Vector3 v1 = vr[tr[t + 1]];
        Vector3 v2 = vr[tr[t + 2]];
        float d01, d02, d12;

        d01 = (v0 - v1).sqrMagnitude;
        d02 = (v0 - v2).sqrMagnitude;
        d12 = (v1 - v2).sqrMagnitude;

        // side with max length is added
        if (d02 >= d01 && d02 >= d12) {
            length = Mathf.Sqrt(d02);
            return (v0 + v2) / 2;
        } else if (d01 >= d02 && d01 >= d12) {
            length = Mathf.Sqrt(d01);
            return (v0 + v1) / 2;
        } else {
            length = Mathf.Sqrt(d12);
            return (v1 + v2) / 2;
        }
    }

    /// <summary>
    /// Comparing vertex sums with twice pos avoids a division and matches edges whose midpoint lies
    /// within 0.5 of pos. The first match, possibly a triangle before the source, is cut; the scan
    /// then resumes after it for the other triangle on that edge. A border edge has no second
    /// triangle, and true is still returned.
    /// </summary>
    public bool CutTriangles(Vector3 pos, int n) {
        int line = -1;
        pos *= 2;
        int i = 0;
        for (i = 0; i < tIndex; i += 3) {
            if ((vr[tr[i]] + vr[tr[i + 1]] - pos).sqrMagnitude < 1) {
                line = 0;
                break;
            }

            if ((vr[tr[i + 1]] + vr[tr[i + 2]] - pos).sqrMagnitude < 1) {
                line = 1;
                break;
            }

            if ((vr[tr[i + 2]] + vr[tr[i]] - pos).sqrMagnitude < 1) {
                line = 2;
                break;
            }
        }

        if (line < 0) return false;

        Cut(i, line, n);

        // remaining part of the triangle that splits
        int save = i + 3;
        line = -1;
        for (i = save; i < tIndex; i += 3) {
            if ((vr[tr[i]] + vr[tr[i + 1]] - pos).sqrMagnitude < 1) {
                line = 0;
                break;
            }

            if ((vr[tr[i + 1]] + vr[tr[i + 2]] - pos).sqrMagnitude < 1) {
                line = 1;
                break;
            }

            if ((vr[tr[i + 2]] + vr[tr[i]] - pos).sqrMagnitude < 1) {
                line = 2;
                break;
            }
        }

        if (line < 0) return true;

        Cut(i, line, n);

        return true;
    }

    public void Cut(int t, int line, int n) {
        used[t] = true;
        int t0 = tr[t];
        int t1 = tr[t + 1];
        int t2 = tr[t + 2];

        // point added - pos
        if (line == 0) {
            tr[tIndex] = t2;
            tr[tIndex + 1] = t0;
            tr[tIndex + 2] = n;

            tr[t] = t1;
            tr[t + 1] = t2;
            tr[t + 2] = n;
            tIndex += 3;
        } else if (line == 1) {
            tr[tIndex] = t0;
            tr[tIndex + 1] = t1;
            tr[tIndex + 2] = n;

            tr[t] = t0;
            tr[t + 1] = n;
            tr[t + 2] = t2;

            tIndex += 3;
        } else if (line == 2) { // t + 2 on line
            tr[tIndex] = n;
            tr[tIndex + 1] = t1;
            tr[tIndex + 2] = t2;

            tr[t] = t0;
            tr[t + 1] = t1;
            tr[t + 2] = n;
            tIndex += 3;
        }
    }
}

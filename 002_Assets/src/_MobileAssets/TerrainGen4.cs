/*
 * Builds a terrain mesh over a 16000 by 16000 square centred on the origin: it starts from a
 * regular grid and bisects each triangle's first edge where the heightmap error is too large,
 * splitting the neighbour across that edge as well. Start instantiates a forest prefab, outside
 * the base swaps in mission materials, and calls Init one frame later. GenNewMesh refines the
 * vr/tr buffers through SetupVertex, CalculateData, CanBreakEdge and BreakTriangles, then hands
 * the final arrays to UpdateMesh. UpdateMesh sorts triangles into ground, shore and water
 * submeshes, colours vertices and places trees. Init calls UpdateMeshCollider last because it
 * reads the mesh UpdateMesh built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainGen4 : MonoBehaviour {
    public bool isBase;
    public int trianglesCount;
    public Vector2 offsetHM;
    public bool createTangent;
    public Texture2D hmap;
    public Vector3 scale;
    Vector3[] vertices;
    float[] verticesY;
    Vector2[] uv;
    Color[] colors;
    int[] triangles;
    int vert;

    public Mesh mesh;
    int[] trianglesS, trianglesG;

    public IEnumerator Start() {
        if (isBase) {
            Instantiate(BaseLocation.GetForestPrefab().transform);

        }
        else {
            Instantiate(MissionGenerator.forestPrefab.transform);

            // Replaces the first three materials, so both arrays need at least three entries.
            // Renderer.materials returns copies, and the edited array is written back through
            // sharedMaterials.
            Renderer r = GetComponent<Renderer>();
            Material[] mats = r.materials;
            Material[] mats2 = MissionGenerator.GetMissionMaterials();
            mats[0] = mats2[0];
            mats[1] = mats2[1];
            mats[2] = mats2[2];
            r.sharedMaterials = mats;
        }

        yield return null;

        Init();

        yield return null;
    }

    public void PlantTrees() {

    }

    public float rockOnSlope = 0.96f;
    public float scaleHM = 1f;

    /// <summary>
    /// Must follow the submesh split in UpdateMesh because it reads mesh.normals, trianglesS and
    /// trianglesG. Vertices at height 10 or lower keep their colour. The others get a random green
    /// of 0.4..1. Steep ones become rock with blue 0, blue above 0.3 becomes full forest, and
    /// anything else loses red and blue.
    /// </summary>
    public void GenerateRockOnSlopes() {
        rockOnSlope = 0.82f;
        Vector3[] normals = null;

        normals = mesh.normals;

        int i;
        for (i = 0; i < vIndex; i++) {
            if (vertices[i].y <= 10) continue; // water -> border

            colors[i].g = Random.Range(0.4f, 1.0f);
            if (normals[i].y < rockOnSlope) {
                colors[i].g = 1f;
                colors[i].r = 1;
                colors[i].b = 0;
            }
            else if (colors[i].b > 0.3f) {
                colors[i].g = 1;
                colors[i].b = 1;

                colors[i].r = 0;
          
            }
            else {
                colors[i].b = 0;
                colors[i].r = 0;
            }
        }

        // shore triangles - no forest
        int t = 0, t2, t3;    
        for (i = 0; i < trianglesS.Length; i += 3) {
            t = trianglesS[i];
            t2 = trianglesS[i + 1];
            t3 = trianglesS[i + 2];
            colors[t] = new Color(0, 0.3f, 0, colors[t].a);
            colors[t2] = new Color(0, 0.3f, 0, colors[t2].a);
            colors[t3] = new Color(0, 0.3f, 0, colors[t3].a);
        }

        for (i = 0; i < trianglesG.Length; i += 3) {
            t = trianglesG[i];
            t2 = trianglesG[i + 1];
            t3 = trianglesG[i + 2];
            // After the first pass blue is 0 or 1 on vertices above height 10. A fully wooded
            // triangle gets trees around its centroid, and each wooded edge gets a line of trees;
            // an edge shared by two ground triangles is visited from both.
            float WOOD = 0.2f;
            if (colors[t].b > WOOD && colors[t2].b > WOOD && colors[t3].b > WOOD) {
                // all 3 vertices wooded - add a few trees on it
                Vector3 p = (vertices[t] + vertices[t2] + vertices[t3]) / 3;
                ForestGenerator.AddTreesAroundPos(p, true);
            }
            if (colors[t].b > WOOD && colors[t2].b > WOOD) {
                ForestGenerator.AddTreesOnLine(vertices[t], vertices[t2]);
            }
            if (colors[t].b > WOOD && colors[t3].b > WOOD) {
                ForestGenerator.AddTreesOnLine(vertices[t], vertices[t3]);
            }
            if (colors[t3].b > WOOD && colors[t2].b > WOOD) {
                ForestGenerator.AddTreesOnLine(vertices[t3], vertices[t2]);
            }
        }

        mesh.colors = colors;
        mesh.vertices = vertices;
        mesh.normals = normals;

    }

    public void Init() {
        // Divides by 0.85 + 0.15 × scaleHM: 1 at scaleHM 1 and 0.925 at scaleHM 0.5, which raises
        // heights when zoomed in.
        if (!isBase) scale = TerrainHeight.InitHValues() / (0.85f + scaleHM * 0.15f);

        // maxH is static and shared by all instances; it is reset here and raised by every
        // SetupVertex call.
        maxH = 0;
      
        GenNewMesh();
        UpdateMeshCollider();
    }

    void UpdateMesh() {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf == null) {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        // The fresh Mesh assigned here is the same instance that sharedMesh then returns.
        mf.mesh = new Mesh();
        mesh = mf.sharedMesh;
        mesh.Clear();

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        // Normals come from the single index list before heights are halved below, and
        // GenerateRockOnSlopes writes these same normals back.
        mesh.RecalculateNormals();

        int[] newTris = new int[triangles.Length];
        int newTri = 0;

        int[] waterTris = new int[triangles.Length];
        int newTriWater = 0;
        int[] newTris2 = new int[triangles.Length];
        int newTri2 = 0;
        int i;
        int t0, t1, t2;
        for (i = 0; i < triangles.Length; i += 3) {
            t0 = triangles[i];
            t1 = triangles[i + 1];
            t2 = triangles[i + 2];

            // The tests use vr heights, which keep negative values. Any triangle touching a vertex
            // below 0.1 halves its vertices' heights and sets their green to 1. A vertex in k such
            // triangles is halved k times, so 8 becomes 1 after three.
            if (vr[t0].y < 0.1 ||
                vr[t1].y < 0.1 ||
                vr[t2].y < 0.1) {
                vertices[t0].y = vertices[t0].y / 2;
                vertices[t1].y = vertices[t1].y / 2;
                vertices[t2].y = vertices[t2].y / 2;

                colors[t0].g = 1;
                colors[t1].g = 1;
                colors[t2].g = 1;
            }

            // A triangle with all three vertices below 0.1 is water (submesh 2). All three above
            // 10 is ground (submesh 0), and anything else is shore (submesh 1).
            if (vr[triangles[i]].y < 0.1 &&
                vr[triangles[i+1]].y < 0.1 &&
                vr[triangles[i+2]].y < 0.1) {
                waterTris[newTriWater] = triangles[i];
                waterTris[newTriWater + 1] = triangles[i + 1];
                waterTris[newTriWater + 2] = triangles[i + 2];
                newTriWater += 3;
            }
            else if (vr[triangles[i]].y > 10 &&
                vr[triangles[i+1]].y > 10 &&
                vr[triangles[i+2]].y > 10) {
                newTris[newTri] = triangles[i];
                newTris[newTri + 1] = triangles[i + 1];
                newTris[newTri + 2] = triangles[i + 2];
                newTri += 3;
            }
            else {
                newTris2[newTri2] = triangles[i];
                newTris2[newTri2 + 1] = triangles[i + 1];
                newTris2[newTri2 + 2] = triangles[i + 2];
                newTri2 += 3;
            }
        }
        trianglesG = new int[newTri];
        for (i = 0; i < newTri; i++) trianglesG[i] = newTris[i];
        int[] waterTris2 = new int[newTriWater];
        for (i = 0; i < newTriWater; i++) waterTris2[i] = waterTris[i];
        trianglesS = new int[newTri2];
        for (i = 0; i < newTri2; i++) trianglesS[i] = newTris2[i];

        mesh.colors = colors;
        // Submesh i is drawn with the renderer's material i, which for the first three is what
        // Start replaced.
        mesh.subMeshCount = 3;
        mesh.SetTriangles(trianglesG, 0);
        mesh.SetTriangles(trianglesS, 1);
        mesh.SetTriangles(waterTris2, 2);

        GenerateRockOnSlopes();
        PlantTrees();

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
    public int initialGrid = 5;

    public void GenNewMesh() {
        offHM = (1 - scaleHM) / 2;

        vr = new Vector3[64000];
        tr = new int[64000];
        int i = 0;
        for (i = 0; i < 64000; i += 3) {
            tr[i] = -1;
        }

        // With initialGrid 5, step is 4000 and vertex i sits at column i % 5, row i / 5, so vertex
        // 6 is at (-4000, -4000). Integer division leaves the far edge short of 8000 when 16000 is
        // not divisible by initialGrid - 1.
        int step = 16000 / (initialGrid - 1);
        for (i = 0; i < initialGrid * initialGrid; i++) {
            vr[i] = new Vector3(-8000 + (i % initialGrid) * step, 0,
                -8000 + (i / initialGrid) * step);
            SetupVertex(i, false);
        }

        int ind = 0;
        // Loops over cell origins and skips the last column. Each cell gives (i, i+g+1, i+1) and
        // (i+g+1, i, i+g), which share their diagonal as the first edge in opposite directions.
        // FindConnectedTriangle therefore pairs them, and the diagonal is the first edge tested.
        // With initialGrid 5 this makes 16 cells, 32 triangles and tIndex 96.
        int length = (initialGrid - 1) * (initialGrid - 1) + (initialGrid - 1);
        for (i = 0; i < length; i++) {
            if (((i + 1) % initialGrid) == 0) continue;
            tr[ind] = i;
            tr[ind + 1] = i + initialGrid + 1;
            tr[ind + 2] = i + 1;
            tr[ind + 3] = i + initialGrid + 1;
            tr[ind + 4] = i;
            tr[ind + 5] = i + initialGrid;
            ind += 6;
        }

        vIndex = initialGrid * initialGrid;
        tIndex = ind;

        // Passes over triangles below tEnd repeat while the previous pass split something.
        // Triangles appended during a pass are visited only in the next pass. The tIndex limit of
        // 60000 is checked after each split.
        int t = -3;
        int tEnd = tIndex;
        int found = 0;
        while (true) {
            t += 3;
            if (t >= tEnd) {
                if (found < 1) break;
                tEnd = tIndex;
                found = 0;
                t = 0;
            }

            // The candidate is the midpoint of t's first edge; vIndex advances only inside
            // BreakTriangles, so a rejected candidate is overwritten.
            vr[vIndex] = FindNewVertex(t);
            SetupVertex(vIndex, false);

            CalculateData(vr[vIndex]);
            if (!CanBreakEdge(t)) continue;

            // iterations bounds the recursion depth of one top-level BreakTriangles call.
            iterations = 0;
            BreakTriangles(t);

            if (tIndex > 60000) break;

            found++;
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
    float minDistance = 100;

    public int vIndex;
    public int tIndex;

    public bool flip;
    float error;
    public float errorPercent = 3;
    public static int maxH;

    /// <summary>
    /// Red below 0.2 lowers the height by up to 30 through hMin × 150, and red above 0.2 adds hMax
    /// × scale.x. Green and blue are weighted by scale.y and scale.z on a base of 20, and the
    /// result is clamped to -4..700. Red 0.1 alone gives 20 - 15 = 5; red 0 gives -10, which clamps
    /// to -4.
    /// </summary>
    public void SetupVertex(int i, bool full) {
        // x,z from -8000/8000

        float x = 0.5f + (vr[i].x / 16000);
        float z = 0.5f + (vr[i].z / 16000);

        Color c = hmap.GetPixelBilinear(
            x * scaleHM + offsetHM.x + offHM, z * scaleHM + offsetHM.y + offHM);

        // borders are lower -> shores
        float hMin = Mathf.Min(c.r - 0.2f, 0);
        float hMax = Mathf.Max(c.r - 0.2f, 0);

        int cri = (int)(c.r * 255);
        int h;

        // A red byte of 51 (0.2, where hMin and hMax are both 0) with no green or blue is pinned
        // to exactly 20. Without it the result is 20 plus the small hMax × scale.x term.
        if (cri == 51 && c.g + c.b < 0.01f)
            h = 20;
        else
            h = (int)Mathf.Clamp(20 + hMin * 150 + hMax * scale.x + c.g * scale.y + c.b * scale.z, -4, 700);

        maxH = Mathf.Max(maxH, h);
        // maxH records the heightmap height before TownGenerator.GetH, whose result, given the
        // position and this height, is used from here on.
        h = (int)TownGenerator.GetH(vr[i], h);

        error = Mathf.Abs(h - vr[i].y);
        if (!full) {
            vr[i].y = h;
        }

        if (!full) return;

        // Forest density comes from the heightmap's alpha channel.
        float forest = c.a;
        
        // in water - no forest
        if (h < 5) forest = 0;

        // Because h is an int, the f suffix keeps the division in float: h = 6 gives alpha 0.5,
        // and h of 16 or more gives 1.
        colors[i] = new Color(0, 0, forest, Mathf.Min((h + 4) / 20f, 1));

        vertices[i] = vr[i];

        vertices[i].y = Mathf.Max(h, 0);

        uv[i] = new Vector2(
           vr[i].x,
            vr[i].z
            ) * 15.4f / 16000;
    }

    /// <summary>
    /// t2 shares t's first edge reversed; the diagonal moves to the opposite vertices unless the
    /// current diagonal's height difference is the smaller one.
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
    /// Uses the 3D magnitude, height included: a point at distance 3200 is 700 past 2500 and gets
    /// 200.
    /// </summary>
    public void CalculateData(Vector3 v) {
        // Further away - go further
        float dist = Mathf.Max(0, v.magnitude - 2500);
        if (dist < 500) minDistance = 100;
        else if (dist < 1000) minDistance = 200;
        else minDistance = 400;

    }

    int iterations;
    /// <summary>
    /// Tests t's first edge, the one FindNewVertex bisects, against the error and minDistance set
    /// just before. A triangle with any vertex below 15 halves the length bounds and multiplies the
    /// error by five. For example, with all vertices above 15 and minDistance 100, the bounds are
    /// 200 and 800. An edge of 400 with error 15 gives 3.75 percent, above the default 3, so it
    /// splits.
    /// </summary>
    public bool CanBreakEdge(int t) {
        float length;
        length = (vr[tr[t]] - vr[tr[t + 1]]).magnitude;

        int height = 2;
        if (vr[tr[t]].y < 15 || vr[tr[t + 1]].y < 15 || vr[tr[t + 2]].y < 15) {
            height = 1;
            error *= 5;
        }
        if (length < minDistance * height) return false; // MIN distance

        if (length > 4 * (minDistance * height)) return true; // MAX errors for long sides tri

        return error * 100 / length > errorPercent;
    }

    /// <summary>
    /// Splits t's first edge at the midpoint that the caller wrote to vr[vIndex]. When the
    /// neighbour holds that edge as its own first edge, both are split with this vertex. Otherwise
    /// the slot is kept as found, and the neighbour is first bisected recursively along its own
    /// first edge. That leaves the shared edge first in one of its halves, so that half and t are
    /// then split with found. A border edge splits t alone.
    /// </summary>
    public void BreakTriangles(int t) {
        iterations++;
        // Past 20 nested calls, t is split without matching its neighbour.
        if (iterations > 20) {
            Debug.Log("Iterations>20 at " + t + " / " + tIndex);
            BreakTriangle(t, vIndex);
            vIndex++;
            return;
        }
        int t2;
        t2 = FindConnectedTriangle(t);
        if (t2 >= 0) {
            BreakTriangle(t2, vIndex);
            BreakTriangle(t, vIndex);
            vIndex++;
            return;
        }

        int found = vIndex;
        vIndex++;

        t2 = FindAnyConnectedTriangle(t);
        if (t2 >= 0) {
            vr[vIndex] = FindNewVertex(t2);
            SetupVertex(vIndex, false);

            BreakTriangles(t2);
            // In case a new triangle was added
            t2 = FindConnectedTriangle(t);
        }

        if (t2 >= 0) {
            BreakTriangle(t2, found);
        }
        BreakTriangle(t, found);
    }

    /// <summary>
    /// For t = (a, b, c), slot t becomes (b, c, vi) and (c, a, vi) is appended, keeping the
    /// winding. The new first edges are b-c and c-a, which later passes bisect; vr[vi] must already
    /// be filled.
    /// </summary>
    public void BreakTriangle(int t, int vi) {
        // create a new triangle
        tr[tIndex] = tr[t + 2];
        tr[tIndex + 1] = tr[t];
        tr[tIndex + 2] = vi; // new vertex index

        tIndex += 3;

        // modify current triangle
        tr[t] = tr[t + 1];
        tr[t + 1] = tr[t + 2];
        tr[t + 2] = vi; // new vertex index
    }

    public int FindConnectedTriangle(int t) {
        for (int i = 0; i < tIndex; i += 3) {
            if (t != i && tr[t] == tr[i + 1] && tr[t + 1] == tr[i])
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Compares the exact midpoint of t's first edge with other triangles' second and third edges;
    /// first edges are left to FindConnectedTriangle.
    /// </summary>
    public int FindAnyConnectedTriangle(int t) {
        Vector3 v = (vr[tr[t]] + vr[tr[t + 1]]) * 0.5f;
        for (int i = 0; i < tIndex; i += 3) {
            if (i == t) continue; // self

            if ((vr[tr[i + 1]] + vr[tr[i + 2]]) * 0.5f == v)
                return i;
            if ((vr[tr[i + 0]] + vr[tr[i + 2]]) * 0.5f == v)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Always bisects the first edge; BreakTriangle rotates which edge comes first.
    /// </summary>
    public Vector3 FindNewVertex(int t) {
        return (vr[tr[t]] + vr[tr[t + 1]]) / 2;
    }
}

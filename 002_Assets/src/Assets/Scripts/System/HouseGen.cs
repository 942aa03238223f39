/*
 * Builds one procedural house mesh along a path of Transforms. Each consecutive pair of points
 * becomes a segment with front and back walls and a two-sided pitched roof, and the two ends get
 * gable pieces. Start can run Randomize to pick sizes and per-segment texture and color choices,
 * then runs Init. Init flattens and orients the points, mitres inner corners, fills the vertex,
 * uv, color and index arrays and hands them to UpdateMesh. The arrays wallTex, roofTex and
 * roofColor must be filled before Init, because Init indexes them per segment. A few frames later
 * GenerateShadows passes sampled world positions along each segment to Lightmap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseGen : MonoBehaviour
{

    // triangles on rooftop
    public static int[] sideTrianglesR = new int[] { 0, 1, 2, 1, 3, 2, 5, 6, 4 };
    public static int[] sideTrianglesL = new int[] { 0, 2, 1, 1, 2, 3, 5, 4, 6 };
    public static int[] sideTriangles = new int[] { 0, 2, 1, 1, 2, 3 };

    /// <summary>
    /// Distance by which the gable apex and the outer ridge ends are pulled inward along the path;
    /// Randomize gives 0 or 3. A value of 0 also gives the gable triangle the end-wall texture.
    /// </summary>
    public float roofOffsetZ;
    /// <summary>
    /// Column of the end-wall texture: u starts at sideTex * 0.25, so values 0..3 fill the row.
    /// </summary>
    public int sideTex;

    /// <summary>
    /// Per-point arrays, but read per segment p (0..len-2); each needs at least points.Length
    /// entries when randomizeOnStart is off.
    /// </summary>
    public int[] wallTex;
    public int[] roofTex;
    public Color[] roofColor;
    public static Vector2[] uvWall = new Vector2[]
    {
        new Vector2(0, 0),
        new Vector2(0.5f, 0),
        new Vector2(0, 0.125f),
        new Vector2(0.5f, 0.125f),

        new Vector2(0, 0.21875f),
        new Vector2(0.5f, 0.21875f),
        new Vector2(0, 0.3125f),
        new Vector2(0.5f, 0.3125f),

        new Vector2(0, 0.40625f),
        new Vector2(0.5f, 0.40625f),
        new Vector2(0, 0.5f),
        new Vector2(0.5f, 0.5f),
    };
    public static int[] mul = new int[] { 4,4, 3,3,3,3,3,3,3,3,3,3 };
    /// <summary>
    /// Roof tints. Alpha here is how far Init lerps the tint toward white for ridge vertices, not
    /// transparency: (0.8,1,1,0.8) gives red 0.8 + 0.2*0.8 = 0.96 at the ridge.
    /// </summary>
    public static Color[] colorsT = new Color[] {
        new Color(0.8f, 1, 1, 0.8f),
        new Color(1, 1, 0.5f, 0.5f),
        new Color(1, 0.8f, 0.5f, 1),
        new Color(0.5f, 0.8f, 0.9f, 1),
        new Color(1, 0.5f, 0.3f, 1),
        new Color(1, 0.6f, 0.3f, 1),
        new Color(1, 0.4f, 0.3f, 1),
    };

    public bool createTangent;

    /// <summary>
    /// Path of front-bottom corners in local space; Init needs at least two and overwrites their y,
    /// rotation and scale.
    /// </summary>
    public Transform[] points;
    private Vector3[] vertices;

    private Vector2[] uv;
    private Color[] colors;
    private int[] triangles;
    private int vert = 0;

    private Mesh mesh;

    public bool randomizeOnStart = true;

    /// <summary>
    /// W is the depth from the front wall to the back wall, H the wall height, and roofH the ridge
    /// height above the walls.
    /// </summary>
    public int W = 10;
    public int H = 10;
    public int roofH = 3;

    /// <summary>
    /// Waits one frame, optionally randomizes, builds the mesh, then waits three more frames before
    /// GenerateShadows samples the points' world positions.
    /// </summary>
    public IEnumerator Start()
    {
        yield return null;
        if (randomizeOnStart) Randomize();

        Init();
        yield return null;
        yield return null;
        yield return null;
        GenerateShadows();
    }

    public void Randomize()
    {
        // H is 8..17, since the integer Range excludes its max, and W grows with H: H = 17 gives 8
        // + 2 + 0..3. The float Range for roofH is truncated, so roofH is 2 or 3, and 4 only if
        // the draw hits its inclusive maximum.
        H = Random.Range(8, 18);
        W = 8 + H / 8 + Random.Range(0, 4);
        roofH = (int)(Random.Range(2f, 4));

        roofOffsetZ = Random.Range(0, 2) * 3;

        sideTex = Random.Range(0, 4);

        int len = points.Length;

        wallTex = new int[len];
        roofTex = new int[len];
        roofColor = new Color[len];

        for (int i = 0; i < len; i++)
        {
            // wallTex 0..11 selects one of twelve wall cells (see the wall uv code), and roofTex
            // 0..4 one of five roof rows.
            wallTex[i] = Random.Range(0, 12);
            roofTex[i] = Random.Range(0, 5);
            roofColor[i] = colorsT[Random.Range(0, colorsT.Length)];
        }
    }

    public void RandomizeLow()
    {
        // Keeps the other random choices but rerolls the height to 8 or 9. H/8 is then 1, so W is
        // 9..12.
        Randomize();
        H = Random.Range(8, 10);
        W = 8 + H / 8 + Random.Range(0, 4);
    }

    public void Init()
    {
        int len = points.Length;

        // With fewer than two points there is no segment, and the end-piece code would index
        // points[len-2].
        if (len < 2) return;


        Color roofColor0 = Color.Lerp(roofColor[0], Color.white, roofColor[0].a);
        // configure each point
        Vector3 scale = new Vector3(W, H, 1);
        int i = 0;
        Vector3 pos;
        // Each point's scale carries the house size: x is the depth W along -right, and y is the
        // wall height H.
        for (i = 0; i < points.Length; i++)
        {
            pos = points[i].localPosition;
            pos.y = 0;
            points[i].localPosition = pos;
            points[i].localScale = scale;
        }

        if (Mission.on)
        {
            for (i = 0; i < points.Length; i++)
            {
                points[i].gameObject.SetActive(false);
            }
        }

        // End points face along the path. Point 0 faces point 1, and after the 180 degree turn the
        // last point faces away from its predecessor. Forward therefore points inward at the first
        // end and outward at the last.
        points[0].LookAt(points[1]);
        points[len - 1].LookAt(points[len-2]);
        points[len - 1].Rotate(0,180,0);

        float a1;
        float a2;
        float alpha;
        


        // Inner points take the bisector heading: a1 is the heading toward the next point, and a2
        // is the heading arriving from the previous one. alpha is half the turn, and dividing the
        // depth by cos(alpha) keeps the walls W apart on both segments. Example: a 90 degree
        // corner with a1 = 90 and a2 = 0 gives yaw 45, alpha 45 and depth W * 1.414.
        for (i = 1; i < len - 1; i++)
        {
            points[i].LookAt(points[i + 1]);
            a1 = points[i].localEulerAngles.y;
            points[i].LookAt(points[i - 1]);
            a2 = points[i].localEulerAngles.y + 180;
            pos = points[i].localEulerAngles;
            pos.y = (a1 + a2) / 2;
            points[i].localEulerAngles = pos;

            alpha = a1 - (a1 + a2) / 2;
            scale = points[i].localScale;
            scale.x = scale.x * (1 / (Mathf.Cos((alpha * Mathf.PI) / 180)));
            points[i].localScale = scale;
        }

        // each side with its gable is 7 verts and 3 triangles, each segment 16 verts and 8 triangles
        int numV = 14 + (len - 1) * 16;
        int numT = 6 + (len - 1) * 8;






        vertices = new Vector3[numV];
        uv = new Vector2[numV]; // texture coords
        colors = new Color[numV];
        triangles = new int[numT * 3];

        // Vertices whose color is not set below keep this white: the walls, and the end pieces
        // when roofOffsetZ is 0.
        for (i = 0; i < numV; i++)
        {
            colors[i] = new Color(1, 1, 1, 1);
        }

        int pos_v = 0;
        int pos_t = 0;
        int p = 0;

        // Roof rows start at v 0.6875 and step 0.0625 per roofTex. roofTex 4 gives 0.9375, and the
        // ridge adds another 0.0625 to reach 1.0. The first end uses segment 0's roof choice.
        float roof_offsetY = (0.6875f + roofTex[0] * 0.0625f);

       
        // first side
        Transform t0 = points[p];



        // End piece: 0..3 is the end wall, running from the point back by the depth. Vertex 4 is
        // the gable apex at half depth and height H + roofH, pushed along forward by roofOffsetZ,
        // which is inward at this end. Vertices 5 and 6 copy the wall top so the gable gets its
        // own uv, color and normals.
        vertices[pos_v] = t0.localPosition;
        vertices[pos_v + 1] = t0.localPosition - t0.right * t0.localScale.x;
        vertices[pos_v + 2] = vertices[pos_v] + Vector3.up * t0.localScale.y;
        vertices[pos_v + 3] = vertices[pos_v + 1] + Vector3.up * t0.localScale.y;

        vertices[pos_v + 4] = t0.localPosition + Vector3.up * (t0.localScale.y + roofH) - t0.right * 0.5f * t0.localScale.x + roofOffsetZ * t0.forward;
        vertices[pos_v + 5] = vertices[pos_v + 2];
        vertices[pos_v + 6] = vertices[pos_v + 3];

        uv[pos_v] = new Vector2(sideTex * 0.25f, 0.59375f);
        uv[pos_v + 1] = uv[pos_v] + new Vector2(0.25f, 0);
        uv[pos_v + 2] = uv[pos_v] + new Vector2(0, 0.09375f);
        uv[pos_v + 3] = uv[pos_v] + new Vector2(0.25f, 0.09375f);

        // With no offset, the gable is a vertical extension of the end wall and keeps the end-wall
        // texture. Its apex sits 0.125 across, the middle of the 0.25 column, and 0.015625 below
        // the wall-top v. Otherwise the gable slopes like the roof and takes roof uvs and colors.
        if (roofOffsetZ == 0)
        {
            uv[pos_v] = new Vector2(sideTex * 0.25f, 0.59375f);
            uv[pos_v + 1] = uv[pos_v] + new Vector2(0.25f, 0);
            uv[pos_v + 2] = uv[pos_v] + new Vector2(0, 0.09375f);
            uv[pos_v + 3] = uv[pos_v] + new Vector2(0.25f, 0.09375f);

            uv[pos_v + 4] = uv[pos_v + 2] + new Vector2(0.125f, -0.015625f);
            uv[pos_v + 5] = uv[pos_v + 2];
            uv[pos_v + 6] = uv[pos_v + 3];
        }
        else
        {
            uv[pos_v + 4] = new Vector2(0.165f, roof_offsetY + 0.0625f);
            uv[pos_v + 5] = new Vector2(0.33f, roof_offsetY);
            uv[pos_v + 6] = new Vector2(0, roof_offsetY);

            colors[pos_v + 4] = roofColor0;
            colors[pos_v + 6] = roofColor[0];
            colors[pos_v + 5] = roofColor[0];
        }

        // pos_v is 0 here, so the pattern indices need no offset.
        for (i = 0; i < 9; i++)
        {
            triangles[i] = sideTrianglesR[i] ;
        }

        pos_v += 7; // 7
        pos_t += 9; // 9
        p = len-1;
        // second side
        roof_offsetY = (0.6875f + roofTex[len-2] * 0.0625f);
        roofColor0 = Color.Lerp(roofColor[len-2], Color.white, roofColor[len-2].a);

        t0 = points[p];
        vertices[pos_v] = t0.localPosition;
        vertices[pos_v + 1] = t0.localPosition - t0.right * t0.localScale.x;
        vertices[pos_v + 2] = vertices[pos_v] + Vector3.up * t0.localScale.y;
        vertices[pos_v + 3] = vertices[pos_v + 1] + Vector3.up * t0.localScale.y;

        vertices[pos_v + 4] = t0.localPosition + Vector3.up * (t0.localScale.y + roofH) - t0.right * 0.5f * t0.localScale.x - roofOffsetZ * t0.forward;
        vertices[pos_v + 5] = vertices[pos_v + 2];
        vertices[pos_v + 6] = vertices[pos_v + 3];

        uv[pos_v] = new Vector2(sideTex * 0.25f, 0.59375f);
        uv[pos_v + 1] = uv[pos_v] + new Vector2(0.25f, 0);
        uv[pos_v + 2] = uv[pos_v] + new Vector2(0, 0.09375f);
        uv[pos_v + 3] = uv[pos_v] + new Vector2(0.25f, 0.09375f);

        if (roofOffsetZ == 0)
        {
            uv[pos_v + 4] = uv[pos_v + 2] + new Vector2(0.125f, -0.015625f);
            uv[pos_v + 5] = uv[pos_v + 2];
            uv[pos_v + 6] = uv[pos_v + 3];
        }
        else
        {
            uv[pos_v + 4] = new Vector2(0.165f, roof_offsetY + 0.0625f);
            uv[pos_v + 5] = new Vector2(0.33f, roof_offsetY);
            uv[pos_v + 6] = new Vector2(0, roof_offsetY);

            colors[pos_v + 4] = roofColor0;
            colors[pos_v + 6] = roofColor[len-2];
            colors[pos_v + 5] = roofColor[len-2];
        }

        for (i = 0; i < 9; i++)
        {
            // Offset by pos_v (7) into this end's vertices, using the reversed winding.
            triangles[pos_t + i] = pos_v + sideTrianglesL[i];
        }

        pos_v += 7;
        pos_t += 9;

        for (p = 0; p < len - 1; p++)
        {
            // Ridge vertices 6..9 get this whitened tint, and eave vertices 4, 5, 10 and 11 get
            // the full tint.
            roofColor0 = Color.Lerp(roofColor[p], Color.white, roofColor[p].a);
            // first we should create the roof wich is the most complicated part
            Vector3 roofOffsetFirst = Vector3.zero;
            Vector3 roofOffsetLast = Vector3.zero;

            Transform tempT = points[p];
            // Only the outer ends of the first and last segments are shortened by roofOffsetZ, so
            // the ridge meets the gable apexes.
            if (p == 0)
            {
                roofOffsetFirst = tempT.forward * roofOffsetZ;
            }

            Vector3 vert = tempT.localPosition;
            Vector3 normX = tempT.right * tempT.localScale.x;
            Vector3 normY = Vector3.up * tempT.localScale.y;

            tempT = points[p + 1];
            if (p == len - 2)
            {
                roofOffsetLast = -tempT.forward * roofOffsetZ;
            }


            Vector3 vert_next = tempT.localPosition;
            Vector3 normX_next = tempT.right * tempT.localScale.x;
            Vector3 normY_next = Vector3.up * tempT.localScale.y;

            Vector3 normRoofH = Vector3.up * roofH;

            // now we create 16 vertices for the walls and both roof halves
            vertices[pos_v + 0] = vert;
            vertices[pos_v + 1] = vert_next;
            vertices[pos_v + 2] = vert + normY;
            vertices[pos_v + 3] = vert_next + normY_next;
            vertices[pos_v + 4] = vertices[pos_v + 2];
            vertices[pos_v + 5] = vertices[pos_v + 3];

            // normal roof points
            vertices[pos_v + 6] = vert + normY + normRoofH - normX * 0.5f + roofOffsetFirst;
            vertices[pos_v + 7] = vert_next + normY_next + normRoofH - normX_next * 0.5f + roofOffsetLast;

            // half roof points
            vertices[pos_v + 10] = vert - normX + normY;
            vertices[pos_v + 11] = vert_next - normX_next + normY_next;

            // other half roof
            vertices[pos_v + 8] = vertices[pos_v + 6];
            vertices[pos_v + 9] = vertices[pos_v + 7];

            // back wall top
            vertices[pos_v + 12] = vertices[pos_v + 10];
            vertices[pos_v + 13] = vertices[pos_v + 11];

            // 2 bottom verts
            vertices[pos_v + 14] = vert - normX;
            vertices[pos_v + 15] = vert_next - normX_next;


            // now lets create colors and uv
            colors[pos_v + 4] = roofColor[p];
            colors[pos_v + 5] = roofColor[p];
            colors[pos_v + 10] = roofColor[p];
            colors[pos_v + 11] = roofColor[p];
            colors[pos_v + 6] = roofColor0;
            colors[pos_v + 7] = roofColor0;
            colors[pos_v + 8] = roofColor0;
            colors[pos_v + 9] = roofColor0;

            roof_offsetY = 0.6875f + roofTex[p] * 0.0625f;
            float dd = 2f/32f;
            // Roof u advances 1/4 per whole 5 units of segment length, with a minimum of one step.
            // A 23-unit segment gives mulu 4 and uu 1.0.
            int mulu = (int)(((vertices[pos_v + 0] - vertices[pos_v + 1])).magnitude/5);
            if (mulu < 1) mulu = 1;
            float uu = mulu * 1f / 4f;
            // u0 and u1 shift the ridge u by how far each ridge end lies along the path from the
            // foot of a perpendicular half the depth W in from the eave end. They use 1/20 per
            // unit, and RotateL turns the eave direction into -right. At a square end the ridge
            // sits on that foot and the shift is 0; a first segment with roofOffsetZ 3 gets u0 =
            // 3/20 = 0.15. Magnitudes drop the sign, so u0 is never negative and u1 never
            // positive.
            Vector3 plane = vertices[pos_v + 5] - vertices[pos_v + 4];
            plane = RotateL(plane);
            Vector3 edge = vertices[pos_v + 6];
            edge.y = 0;
            plane = vertices[pos_v + 4] + plane.normalized * 0.5f * W;
            plane.y = 0;
            float u0 = (plane - edge).magnitude / 20;
            edge = vertices[pos_v + 7];
            edge.y = 0;
            plane = plane - vertices[pos_v + 4] + vertices[pos_v + 5];
            plane.y = 0;
            float u1 = -(plane - edge).magnitude / 20;
            
            uv[pos_v + 4] = new Vector2(0, roof_offsetY);
            uv[pos_v + 5] = new Vector2(uu, roof_offsetY);
            uv[pos_v + 6] = new Vector2(u0, roof_offsetY + dd);
            uv[pos_v + 7] = new Vector2(uu + u1, roof_offsetY + dd);

            // The back eave lies twice as far from the front as the ridge, so at a mitred joint
            // its shift doubles. The outer ends of the first and last segments are square at the
            // back, so they get no shift there.
            if (p == 0 ) {
                uv[pos_v + 10] = uv[pos_v + 4];
                uv[pos_v + 11] = uv[pos_v + 5]+new Vector2(u1 * 2, 0);
            }
            else {
                uv[pos_v + 10] = uv[pos_v + 4]+new Vector2(u0 * 2, 0);
                if (p == len - 2)
                {
                    uv[pos_v + 11] = uv[pos_v + 5];
                }
                else
                {
                    uv[pos_v + 11] = uv[pos_v + 5]+new Vector2(u1 * 2, 0);
                }
            }

            // The second roof half reuses the ridge u; only its eave differs.
            uv[pos_v + 9] = uv[pos_v + 7];
            uv[pos_v + 8] = uv[pos_v + 6];


            // now for the walls
            // first for upper walls
            float u_t = (wallTex[p] % 2) * 0.5f;
            float u_mul = 0.5f;
            mulu = (int)((vertices[pos_v + 0] - vertices[pos_v + 1]).magnitude / 5);
            if (mulu < 1) mulu = 1;
            // u_mul is mulu/8, so a 20-unit wall spans 0.5 in u, one cell width.
            u_mul = mulu * 1f / 8f;

            float v_t;
            float v_mul;
            if (wallTex[p] < 2)
            {
                v_t = 0;
                v_mul = 0.125f;
            }
            else
            {
                v_t = 0.125f + 0.09375f * ((wallTex[p] - 2) / 2);
                v_mul = 0.09375f;
            }


            
            uv[pos_v + 0] = new Vector2(u_t + u_mul * 0, v_t + v_mul * 0);
            uv[pos_v + 1] = new Vector2(u_t + u_mul * 1, v_t + v_mul * 0);
            uv[pos_v + 2] = new Vector2(u_t + u_mul * 0, v_t + v_mul * 1);
            uv[pos_v + 3] = new Vector2(u_t + u_mul * 1, v_t + v_mul * 1);

            // second value is lower value
            u_t = 0;
            v_t = 0.125f;
            v_mul = 0.09375f;
            mulu = (int)((vertices[pos_v + 14] - vertices[pos_v + 15]).magnitude / 5);
            if (mulu < 1) mulu = 1;
            u_mul = mulu * 1f / 8f;
            uv[pos_v + 14] = new Vector2(u_t + u_mul * 0, v_t + v_mul * 0);
            uv[pos_v + 15] = new Vector2(u_t + u_mul * 1, v_t + v_mul * 0);
            uv[pos_v + 12] = new Vector2(u_t + u_mul * 0, v_t + v_mul * 1);
            uv[pos_v + 13] = new Vector2(u_t + u_mul * 1, v_t + v_mul * 1);


            // 8 triangles for each segment
            for (i = 0; i < 24; i++)
            {
                // Quad k = i/6 uses vertices pos_v + 4k to 4k + 3. For i = 13, sideTriangles[1] =
                // 2 plus 8 gives vertex pos_v + 10.
                triangles[pos_t + i] = pos_v + sideTriangles[i % 6] + (i / 6) * 4;
            }

            pos_v += 16; // 16 verts
            pos_t += 24; // 24 triangle indices

        }

        for (i = 0; i < points.Length; i++)
        {
            // Runs only after all geometry has been read from the points, since their scale held W
            // and H until now.
            points[i].localScale = new Vector3(3, 3, 3);
        }

        UpdateMesh();
    }

    public void GenerateShadows()
    {
        // Uses world positions interpolated from each point toward the next in steps of 0.1, and
        // passes each sample to Lightmap.AddShadowHouse.
        for (int i = 0; i < points.Length - 1; i++)
        {
            for (float j = 0; j < 1; j += 0.1f)
            {
                Lightmap.AddShadowHouse(points[i].position * (1 - j) + points[i + 1].position * j);
            }
        }
    }

    void UpdateMesh()
    {
        MeshFilter mf = this.GetComponent<MeshFilter>();

        if (mf == null)
        {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        // Assigning through mesh stores the fresh Mesh, so sharedMesh then returns that same new
        // instance.
        mf.mesh = new Mesh();
        mesh = mf.sharedMesh;

        mesh.Clear();

        // Vertices are assigned before triangles, since Unity rejects indices beyond the current
        // vertex count.
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.colors = colors;

        mesh.triangles = triangles;

        // Normals come from the triangles. Because vertices are duplicated, edges between walls
        // and roof halves stay sharp.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // SendMessage calls CreateTangent(Mesh) on components of this GameObject, such as Tangent,
        // which needs the normals computed above.
        if (createTangent) gameObject.SendMessage("CreateTangent", mesh);
    }

    /// <summary>
    /// Rotates a vector 90 degrees about y in the xz plane, mapping (x, z) to (-z, x). Forward
    /// (0,0,1) becomes (-1,0,0), which is -right.
    /// </summary>
    private Vector3 RotateL(Vector3 v)
    {
        float f1 = v.x;
        v.x = -v.z;
        v.z = f1;
        return v;
    }
}

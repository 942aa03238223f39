/*
 * Draws a camera-facing icon for its parent object and decides each frame whether and how it
 * shows. Icons behind the camera or off the view axis are handed to RadarArrows, distance and
 * field of view set the scale, and closeness and damage set the alpha. The symbol destroys itself
 * when its parent is gone or the hull dies. SetType must run before the first LateUpdate because
 * it fetches the hull.
 */
using UnityEngine;

public class RadarSymbol : MonoBehaviour
{
    private PlaneBody plane;
    public static Mesh mesh;
    private Color color;
    /// <summary>
    /// Frame countdown for the fade. It is set to 3 after a close-range alpha refresh and to 2
    /// while behind the camera, and it is cleared once the alpha is zeroed beyond 650 units.
    /// </summary>
    private int close;
    private Hull hull;
    /// <summary>
    /// Visible distance band from the camera, with x as the minimum and y as the maximum. Outside
    /// 50..5000 the renderer is turned off.
    /// </summary>
    private Vector2 limit = new Vector2(50f, 5000f);
    private int type;
    private float iconScale = 0.07f;
    private bool far;
    /// <summary>
    /// A quad one unit wide and one tall, with its pivot at the bottom centre, so the icon rises
    /// above the parent's position. It is shared through the static mesh.
    /// </summary>
    private Vector3[] vertices = new Vector3[] { new Vector3(-0.5f, 0, 0), new Vector3(-0.5f, 1, 0), new Vector3(0.5f, 1, 0), new Vector3(0.5f, 0, 0) };
    private Vector2[] uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
    private int[] triangles = new int[] { 0, 1, 2, 0, 2, 3 };
    private Renderer r;

    public void SetColor(Color c)
    {
        color = c;
        // Alpha starts at 0 and LateUpdate raises it only within 650 units. Both setters need
        // Awake to have cached the renderer.
        color.a = 0;

        r.material.SetColor("_Color", color);
    }

    public void SetType(eRadarType typei)
    {
        // The enum value minus one picks the texture column, so value 1 gives offset 0 and value 3
        // gives 0.5.
        type = (int)typei - 1;

        r.material.mainTextureOffset = new Vector2(0.25f * type, 0);

        hull = Hull.Get(transform);
    }

    public void SetObjective(bool b)
    {}

    public void Awake()
    {
        r = GetComponent<Renderer>();
    }
    public void Start()
    {
        if (mesh == null)
            CreateMesh();

        if (transform.parent != null)
            plane = transform.parent.GetComponent<PlaneBody>();
        else
            Destroy(gameObject);
        UpdateMesh();
    }
    public void LateUpdate()
    {
        if (transform.parent == null)
        {
            Destroy(gameObject);
            return;
        }

        if (PlaneCamera.t == null)
            return;

        if (TestingHelper.instance && TestingHelper.instance.AreObjectsIconsHidden())
        {
            r.enabled = false;
            return;
        }

        if (hull.party == eParty.friend && !MUI_data.Get(eCheck.showFriendlyIcons) && !hull.isObjective)
        {
            r.enabled = false;
            return;
        }
        else
        {
            r.enabled = true;
        }

        Vector3 delta = transform.position - PlaneCamera.t.position;
        // A negative dot product puts the target behind the camera plane, so the icon is not
        // positioned. Enemies go to the edge arrows instead, except planes while bombing.
        if (Vector3.Dot(PlaneCamera.t.forward, delta) < 0)//ицон позади?
        {
            if (hull.party != eParty.friend)
            {
                if (!PlaneSteering.bomb || !hull.IsPlane())
                    RadarArrows.AddNearest(this);
            }
            close = 2;
            return;
        }
        transform.rotation = PlaneCamera.t.rotation;
        float d = delta.magnitude;

        // 0.85 is the cosine of about 32 degrees. Enemies farther off the view axis go to the
        // arrows, and one nearer the centre hides them.
        if (hull.party != eParty.friend && Vector3.Dot(PlaneCamera.t.forward, (delta / d)) < 0.85)
        {
            if (!PlaneSteering.bomb || !hull.IsPlane())
                RadarArrows.AddNearest(this);
        }
        else if(hull.party != eParty.friend)
                RadarArrows.Hide();

        if (limit.x > d || d > limit.y)
        {
            r.enabled = false;
            return;
        }
        else
        {
            if (r.enabled == false)
            {
                r.enabled = true;
            }
        }

        // Scale grows with distance and FOV so the screen size stays steady, and it is divided by
        // the parent's scale. At d 1000, FOV 60 and parent scale 1 it is 70. Beyond 1100 without a
        // PlaneBody it uses 0.6 of that and the 0.5 column, so d 2000 gives 84.
        if (d > 1100 && plane == null)
        {
            transform.localScale = 0.6f * iconScale * new Vector3(1, 1, 1) * d * (PlaneCamera.currentFOV / 60f) / transform.parent.localScale.x;
            if (!far) r.material.mainTextureOffset = new Vector2(.5f, 0);
            far = true;
        }
        else
        {
            transform.localScale = iconScale * new Vector3(1, 1, 1) * d * (PlaneCamera.currentFOV / 60f) / transform.parent.localScale.x;
            if (far) r.material.mainTextureOffset = new Vector2(0.25f * type, 0);
            far = false;
        }
        transform.localScale *= MUI_data.scale;

        // Within 590 units and about 26 degrees of the view axis, a PlaneBody parent gets
        // SlowTurn(0.6).
        if (d < 590 && plane != null && Vector3.Dot(delta / d, PlaneCamera.t.forward) > 0.9f)
            plane.SlowTurn(0.6f);

        if (close > 0)
            close--;

        // Within 650 the alpha is rewritten every third frame as max(0.1, 1 - damage), so damage
        // 0.4 gives 0.6. Beyond 650 with close still positive, the alpha drops to 0 once.
        if (close > 0 && d > 650)
        {
            color.a = 0;
            r.material.SetColor("_Color", color);
            close = 0;
        }
        else if (close < 1 && d < 650)
        {
            color.a = Mathf.Max(0.1f, 1 - hull.GetDamage());
            r.material.SetColor("_Color", color);
            close = 3;
        }

        if(hull.IsAlive() == false)
            Destroy(gameObject);
    }

    public void CreateMesh()
    {
        mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    public void UpdateMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        filter.mesh = mesh;
    }
}

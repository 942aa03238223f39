/*
 * Computes per-vertex tangents for normal mapping from a mesh's positions, uvs and existing
 * normals. For each triangle in every submesh, it solves for the directions in which u and v
 * increase and adds them to each corner's tan1 and tan2 entries. Shared vertices therefore
 * accumulate all their triangles. Each summed u direction is then made perpendicular to the
 * normal, and w records the handedness.
 */
using UnityEngine;


public class Tangent : MonoBehaviour {

    // to work with shader we need normal mapping, which depends on such tangent
    public void CreateTangent(Mesh theMesh)
    {
        // The mesh must already have normals and uvs for every vertex, as HouseGen provides before
        // sending the message.
        int vertCount = theMesh.vertexCount;

        Vector3[] verts = theMesh.vertices;
        Vector3[] normals = theMesh.normals;
        Vector2[] uvs = theMesh.uv;

        Vector4[] tangents = new Vector4[vertCount];

            Vector3[] tan1 = new Vector3[vertCount];
            Vector3[] tan2 = new Vector3[vertCount];

        for (int queue = 0; queue < theMesh.subMeshCount; queue++)
        {
            int[] tris = theMesh.GetTriangles(queue);

            int tcount = tris.Length / 3;

            int tindex = 0;

            for (int q = 0; q <= (tcount - 1); q++)
            {
                int i1 = tris[tindex];
                int i2 = tris[tindex + 1];
                int i3 = tris[tindex + 2];

                Vector3 v1_p = verts[i1];
                Vector3 v2_p = verts[i2];
                Vector3 v3_p = verts[i3];

                Vector2 w1 = uvs[i1];
                Vector2 w2 = uvs[i2];
                Vector2 w3 = uvs[i3];

                float x1 = v2_p.x - v1_p.x;

                float x2 = v3_p.x - v1_p.x;

                float y1 = v2_p.y - v1_p.y;

                float y2 = v3_p.y - v1_p.y;

                float z1 = v2_p.z - v1_p.z;

                float z2 = v3_p.z - v1_p.z;

                float s1 = w2.x - w1.x;

                float s2 = w3.x - w1.x;

                float t1 = w2.y - w1.y;

                float t2 = w3.y - w1.y;

                // r inverts the uv determinant. A triangle with collinear uvs gets r = 0 and adds
                // nothing, rather than dividing by zero.
                float r = (s1 * t2 - s2 * t1) != 0f ? 1.0f / (s1 * t2 - s2 * t1) : 0f;

                // ms is the direction of increasing u and mt the direction of increasing v. They
                // come from solving edge1 = s1*ms + t1*mt and edge2 = s2*ms + t2*mt.
                Vector3 ms = new Vector3((t2 * x1 - t1 * x2) * r,

                                (t2 * y1 - t1 * y2) * r,

                                (t2 * z1 - t1 * z2) * r);

                Vector3 mt = new Vector3((s1 * x2 - s2 * x1) * r,

                                 (s1 * y2 - s2 * y1) * r,

                                 (s1 * z2 - s2 * z1) * r);

                tan1[i1] += ms;

                tan1[i2] += ms;

                tan1[i3] += ms;

                tan2[i1] += mt;

                tan2[i2] += mt;

                tan2[i3] += mt;

                tindex += 3;

            }


        }



        for (int x = 0; x <= vertCount - 1; x++)
        {
            Vector3 norm = normals[x];
            Vector3 t = tan1[x];

            // Normalizes norm and makes t a unit vector perpendicular to it.
            Vector3.OrthoNormalize(ref norm, ref t);
            tangents[x].x = t.x;
            tangents[x].y = t.y;
            tangents[x].z = t.z;

            // w is -1 where the summed v direction points against cross(normal, tangent), as on
            // mirrored uvs, so the shader can flip the bitangent.
            tangents[x].w = (Vector3.Dot(Vector3.Cross(norm, t), tan2[x]) < 0.0f) ? -1.0f : 1.0f;
        }

        theMesh.tangents = tangents;
    }
}

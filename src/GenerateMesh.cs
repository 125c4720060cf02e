/*
 * Builds one mesh from size copies of the template mesh contoh, laid out in a row along local X at
 * spacing dist, each optionally turned about Y by a random multiple of 45 degrees, and assigns the
 * merged result to this object's MeshFilter. Generate relies on filter, which Start fills in, so
 * it needs Start to have run first; ExecuteInEditMode lets Start run in the editor too, so
 * Generate can be called there once the component has started.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class GenerateMesh : MonoBehaviour
{
    public float dist;
    private MeshFilter filter;
    public Mesh contoh;
    public int size = 1;
    public bool randomRotation;

    // Start is called before the first frame update
    void Start()
    {
        filter = GetComponent<MeshFilter>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Generate()
    {
        CombineInstance[] combine = new CombineInstance[size];
        for (int i = 0; i < size; i++)
        {
            Mesh mesh = new Mesh();
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();
            // Stays at no turn unless randomRotation is set; it is applied to both vertices and
            // normals so shading follows each turned copy.
            Quaternion rotoran = Quaternion.Euler(0, 0, 0);

            if (randomRotation)
            {
                // Random.Range with integer bounds excludes 8, so cases 0 to 7 give the eight
                // equally likely yaw angles 45, 90, 135, 180, 225, 270, 315 and 0 degrees.
                switch (Random.Range(0, 8))
                {
                    case 0:
                        rotoran = Quaternion.Euler(0, 45f, 0);
                        break;
                    case 1:
                        rotoran = Quaternion.Euler(0, 90f, 0);
                        break;
                    case 2:
                        rotoran = Quaternion.Euler(0, 135f, 0);
                        break;
                    case 3:
                        rotoran = Quaternion.Euler(0, 180f, 0);
                        break;
                    case 4:
                        rotoran = Quaternion.Euler(0, 225f, 0);
                        break;
                    case 5:
                        rotoran = Quaternion.Euler(0, 270f, 0);
                        break;
                    case 6:
                        rotoran = Quaternion.Euler(0, 315f, 0);
                        break;
                    case 7:
                        rotoran = Quaternion.Euler(0, 0, 0);
                        break;
                    default:
                        rotoran = Quaternion.Euler(0, 0, 0);
                        break;
                }
            }

            mesh.Clear();
            for (int t = 0; t < contoh.vertices.Length; t++)
            {
                // Odd counts put copy 0 at the origin, copies up to size/2 at positive dist steps
                // and the rest at negative steps: size 5 places copies at 0, +d, +2d, -d, -2d.
                if (size % 2 != 0 || size == 1)
                {
                    if (i > (size / 2))
                    {
                        vertices.Add(rotoran * contoh.vertices[t] + new Vector3(-1f * dist * (i - (size / 2)), 0, 0));
                    }
                    else
                    {
                        vertices.Add(rotoran * contoh.vertices[t] + new Vector3(dist * i, 0, 0));
                    }
                }
                else
                {
                    // Even counts straddle the origin in half steps, alternating sides: size 4
                    // places copies at +d/2, -d/2, +3d/2, -3d/2.
                    if (i == 0)
                        vertices.Add(rotoran * contoh.vertices[t] + new Vector3(dist / 2f, 0, 0));
                    else if (i % 2 != 0)
                        vertices.Add(rotoran * contoh.vertices[t] + new Vector3(-1f * dist * (i / 2) - (dist / 2f), 0, 0));
                    else
                        vertices.Add(rotoran * contoh.vertices[t] + new Vector3(dist * (i / 2) + (dist / 2f), 0, 0));
                }

            }

            for (int a = 0; a < contoh.normals.Length; a++)
            {
                normals.Add(rotoran * contoh.normals[a]);
            }
            // Vertex order is kept, so the template's triangle indices and UVs stay valid for
            // every copy without change.
            triangles.AddRange(contoh.triangles);
            uvs.AddRange(contoh.uv);

            mesh.SetVertices(vertices);
            mesh.SetTriangles(triangles, 0);
            mesh.SetUVs(0, uvs);
            mesh.SetNormals(normals);

            combine[i].mesh = mesh;
            // The copies are laid out in this object's own space: its transform places the mesh.
            combine[i].transform = Matrix4x4.identity;

        }
        Mesh comb = new Mesh();
        // Passing true merges all copies into a single submesh; the identity transforms keep the
        // offsets baked into the vertices above.
        comb.CombineMeshes(combine, true);
        Debug.Log("mesh done");

        filter.mesh = comb;
    }
}

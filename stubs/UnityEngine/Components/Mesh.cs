// Stand-in for Unity's Mesh (geometry kept as arrays; combining and normals computed plainly, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public void Clear()
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            uvs = new Vector2[0];
            tris = new int[0];
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            verts = inVertices.ToArray();
        }

        public void SetNormals(List<Vector3> inNormals)
        {
            norms = inNormals.ToArray();
        }

        /// <summary>
        /// Channels other than 0 are dropped here; Unity keeps up to eight UV channels, readable
        /// through uv2 to uv8 and GetUVs.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> inUVs)
        {
            if (channel == 0)
            {
                uvs = inUVs.ToArray();
            }
        }

        /// <summary>
        /// The submesh argument is ignored and the whole triangle list is replaced; in Unity it
        /// picks which submesh gets the indices.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            tris = inTriangles.ToArray();
        }

        // Each vertex normal is the normalised sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 n = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Vector3.Normalize(result[i]);
            }
            norms = result;
        }

        // Merges the meshes into this one, each moved by its matrix (one submesh; uvs kept when every part has them).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector3> n = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<int> t = new List<int>();
            // mergeSubMeshes is ignored here and CombineInstance has no subMeshIndex; in Unity,
            // false keeps one submesh per instance.
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                Matrix4x4 m = ci.transform;
                int offset = v.Count;
                foreach (Vector3 p in ci.mesh.verts)
                {
                    v.Add(m.MultiplyPoint3x4(p));
                }
                foreach (Vector3 d in ci.mesh.norms)
                {
                    n.Add(Vector3.Normalize(m.MultiplyVector(d)));
                }
                u.AddRange(ci.mesh.uvs);
                foreach (int i in ci.mesh.tris)
                {
                    t.Add(i + offset);
                }
            }
            verts = v.ToArray();
            norms = n.Count == v.Count ? n.ToArray() : new Vector3[0];
            uvs = u.Count == v.Count ? u.ToArray() : new Vector2[0];
            tris = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }
}

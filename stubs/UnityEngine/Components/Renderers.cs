// Stand-in for Unity's renderers and MeshFilter (nothing is drawn on .NET: materials, meshes and settings are kept).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Whether the current materials are this renderer's own instances (not copied by Instantiate: a copy does not own
        // them, as in Unity).
        [NonSerialized] bool ownsMaterials;

        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
                ownsMaterials = false;
            }
        }

        // First use gives this renderer its own copies of the shared materials; a blank renderer starts with one material.
        public Material[] materials
        {
            get
            {
                if (!ownsMaterials)
                {
                    if (mats.Length == 0 && gameObject != null && gameObject.blank)
                    {
                        mats = new Material[] { new Material { name = name } };
                    }
                    Material[] copies = new Material[mats.Length];
                    for (int i = 0; i < mats.Length; i++)
                    {
                        copies[i] = mats[i] == null ? null : new Material(mats[i]) { name = mats[i].name + " (Instance)" };
                    }
                    mats = copies;
                    ownsMaterials = true;
                }
                return (Material[])mats.Clone();
            }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
                ownsMaterials = true;
            }
        }

        public Material material
        {
            get
            {
                Material[] m = materials;
                return m.Length > 0 ? m[0] : null;
            }
            set { materials = new Material[] { value }; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh mesh;
        Transform root;

        public Transform[] bones { get; set; } = new Transform[0];

        // A blank renderer (missing prefab content) supplies a blank mesh and roots its bones at its own transform.
        public Mesh sharedMesh
        {
            get
            {
                if (mesh == null && gameObject != null && gameObject.blank)
                {
                    mesh = new Mesh { name = name };
                }
                return mesh;
            }
            set { mesh = value; }
        }

        public Transform rootBone
        {
            get { return root == null && gameObject != null && gameObject.blank ? transform : root; }
            set { root = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}

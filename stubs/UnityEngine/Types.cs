// Stand-in for the Unity engine: its value types, maths, random numbers and meshes. Meshes keep
// their data; no renderer draws them.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right
        {
            get { return new Vector3(1, 0, 0); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0, 0, 1); }
        }

        public static Vector3 operator *(Vector3 v, float d)
        {
            return new Vector3(v.x * d, v.y * d, v.z * d);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green
        {
            get { return new Color(0, 1, 0); }
        }

        public static Color red
        {
            get { return new Color(1, 0, 0); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public override string ToString()
        {
            return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Abs(float f)
        {
            return MathF.Abs(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)MathF.Ceiling(f);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static float Pow(float f, float p)
        {
            return MathF.Pow(f, p);
        }

        public static float Exp(float power)
        {
            return MathF.Exp(power);
        }

        public static float Sqrt(float f)
        {
            return MathF.Sqrt(f);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return MathF.Cos(f);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            // System.Random.NextDouble is below 1, so this never returns maxInclusive, unlike
            // Unity, whose float Range can return the maximum.
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public enum MeshTopology
    {
        Lines,
        Points
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public class Material
    {
    }

    public class Mesh
    {
        /// <summary>
        /// Reading vertices here gives the stored array itself, while Unity's Mesh.vertices returns
        /// a new copy on each read.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        MeshTopology topology;

        // The indices are not kept: nothing reads them back, and no renderer draws the mesh.
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            this.topology = topology;
        }

        public MeshTopology GetTopology(int submesh)
        {
            return topology;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }
}

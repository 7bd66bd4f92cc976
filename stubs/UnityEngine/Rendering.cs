// Stand-in for Unity's rendering components (not Unity itself): they keep the colours and flags
// that the scripts set, and draw nothing.
namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    /// <summary>Each renderer has its own material, copied with it.</summary>
    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        Color startColor;

        public MainModule main => new MainModule { system = this };

        /// <summary>A copy that still sets its particle system, as in Unity.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }

    public class Animator : Component
    {
        /// <summary>Plays nothing: there are no animations here.</summary>
        public void SetTrigger(string name)
        {
        }
    }
}

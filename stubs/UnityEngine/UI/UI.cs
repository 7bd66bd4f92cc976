// Stand-in for Unity's UI (not Unity itself): a text and an image that keep what the scripts set.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        float fill;
        public Color color = Color.white;

        /// <summary>Kept within 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp(value, 0f, 1f);
        }
    }
}

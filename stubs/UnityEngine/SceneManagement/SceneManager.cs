// Stand-in for Unity's scene manager (not Unity itself): the player loop loads the scene asked
// for at the end of the frame, through the host's scene builder.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.NextScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.Scene };
    }
}

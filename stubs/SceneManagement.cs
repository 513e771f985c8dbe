// A plain stand-in for the Unity engine's scene manager, not the engine itself: a load takes effect
// at the end of the frame, from the scenes the example lists in Engine.Scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}

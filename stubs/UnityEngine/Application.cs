// Plain stand-in for the Unity engine's Application: the quit request reaches the host through
// EngineHost.QuitRequested; opening a URL only logs it.
namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get { return "com.example.tankgame"; } }
        public static bool isPlaying { get { return true; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }
}

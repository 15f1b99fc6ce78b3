// Stand-in for the Unity engine's application services (UnityEngine.Application, AsyncOperation,
// RuntimePlatform). There are no scenes: LoadLevel and LoadLevelAdditiveAsync raise levelRequested with
// the level's name for the host; LoadLevel also destroys at the end of the frame what is not marked
// DontDestroyOnLoad, as leaving a scene does. The AsyncOperation returned is done at once.
// OpenURL and Quit only log.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        static string persistentPath = Path.Combine(Path.GetTempPath(), "unity-persistent-data");

        /// <summary>Host-facing: raised with the level name whenever the game asks to load a level.</summary>
        public static event Action<string> levelRequested;

        /// <summary>Writable data folder (created on first read); the host may point it elsewhere. By
        /// default a folder under the system temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        /// <summary>The StreamingAssets folder beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name)
        {
            Engine.unloadPending = true;
            levelRequested?.Invoke(name);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            levelRequested?.Invoke(name);
            return new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    // Done at once: nothing loads in the background here.
    public class AsyncOperation : YieldInstruction
    {
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}

// The start of ABC Song: does the Unity player's part, headless, on the engine stand-in of stubs/.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velterel;
using Velterel.Constants;
using Velterel.View;

namespace AbcSong
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // A non-empty first argument wins over ABC_DATA. An empty first argument also counts
            // as missing: it goes straight to the data folder next to the solution file and skips
            // the variable.
            string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ABC_DATA");
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = Path.Combine(FindProjectRoot(), "data");
            }
            string server = Environment.GetEnvironmentVariable("ABC_CONTENT_SERVER");
            // The content server setting is overwritten only when the variable is set and not
            // empty.
            if (!string.IsNullOrEmpty(server))
            {
                Config.ContentServerUrl = server;
            }
            // The first scene is loaded here, before any command is read.
            Start(dataPath);

            string line;
            // Reads one command per line until input ends, when ReadLine returns null, or until
            // quit.
            while ((line = Console.ReadLine()) != null)
            {
                // Splitting at the first space only keeps any spaces inside the argument. For
                // "wait   2" the parts are "wait" and "  2", and trimming the argument gives "2".
                string[] words = line.Trim().Split(' ', 2);
                string argument = words.Length > 1 ? words[1].Trim() : "";
                switch (words[0])
                {
                    case "wait":
                        float seconds;
                        // Invariant culture makes "0.5" parse the same way whatever the machine's
                        // locale.
                        if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        {
                            UnityEngine.Player.Wait(seconds);
                        }
                        else
                        {
                            Console.WriteLine("wait needs SECONDS, a number");
                        }
                        break;
                    case "tap":
                        // When a tap fails, Find tells a missing object apart from one that exists
                        // but did not accept the tap.
                        if (!UnityEngine.Player.Tap(argument))
                        {
                            Console.WriteLine(UnityEngine.Player.Find(argument) == null ? "no such object: " + argument : "not tappable now: " + argument);
                        }
                        // Step runs after every tap, whether it succeeded or failed.
                        UnityEngine.Player.Step();
                        break;
                    case "back":
                        UnityEngine.Player.PressBack();
                        break;
                    case "resume":
                        UnityEngine.Player.Resume();
                        break;
                    case "tree":
                        // Write rather than WriteLine, so the tree text is printed exactly as
                        // returned.
                        Console.Write(UnityEngine.Player.Tree());
                        break;
                    case "quit":
                        return;
                    // A blank line leaves the command word empty and is ignored without any
                    // message.
                    case "":
                        break;
                    // Any other word prints the command list, and the loop goes on.
                    default:
                        Console.WriteLine("commands: wait SECONDS, tap PATH, back, resume, tree, quit");
                        break;
                }
            }
        }

        public static void Start(string dataPath)
        {
            string root = FindProjectRoot();
            // Resources and streaming assets come from src/Assets under the solution directory,
            // while game data comes from dataPath.
            UnityEngine.Player.Reset(dataPath, Path.Combine(root, "src/Assets/Resources"), Path.Combine(root, "src/Assets/StreamingAssets"));
            // Builders are registered by build index, and LoadScene(0) then starts the splash
            // scene.
            UnityEngine.Player.RegisterScene(0, BuildSplashScene);
            UnityEngine.Player.RegisterScene(1, BuildMainScene);
            SceneManager.LoadScene(0);
        }

        private static void BuildSplashScene()
        {
            Camera camera = CreateCamera();
            GameObject splash = new GameObject("SplashVideo");
            // The object stays inactive while its components are added and its private fields are
            // filled. This way the component's activation callbacks run only once SplashVideo
            // holds both references.
            splash.SetActive(false);
            CanvasGroup canvasGroup = splash.AddComponent<CanvasGroup>();
            // The splash starts fully transparent.
            canvasGroup.alpha = 0;
            SplashVideo splashVideo = splash.AddComponent<SplashVideo>();
            SetField(splashVideo, "_camera", camera);
            SetField(splashVideo, "_canvasGroup", canvasGroup);
            splash.SetActive(true);
        }

        private static void BuildMainScene()
        {
            CreateCamera().backgroundColor = Colors.GameCoverBackgroundColor;
            GameObject game = new GameObject("Game");
            // The same pattern as the splash: the object stays inactive until Root is assigned, so
            // AppContextView starts with its world root already in place.
            game.SetActive(false);
            Transform worldRoot = new GameObject("Root").transform;
            // Passing false keeps Root's local position instead of preserving its world position
            // under the new parent.
            worldRoot.SetParent(game.transform, false);
            AppContextView appContextView = game.AddComponent<AppContextView>();
            appContextView.Root = worldRoot;
            game.SetActive(true);
        }

        private static Camera CreateCamera()
        {
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            // Set to half the view height, because an orthographic size measures half of the
            // visible height.
            camera.orthographicSize = ViewValues.ViewHeightHalf;
            // A z of -10 puts the camera in front of content placed at z 0.
            camera.transform.position = new Vector3(0, 0, -10);
            return camera;
        }

        private static void SetField(object target, string name, object value)
        {
            // Only non-public instance fields of the runtime type are found. An unknown name makes
            // GetField return null, and the SetValue call then throws.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static string FindProjectRoot()
        {
            // Walks up from the executable's folder to the first ancestor that holds AbcSong.sln.
            // If none holds it, GetDirectoryName returns null at the filesystem root and
            // Path.Combine throws.
            string directory = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "AbcSong.sln")))
            {
                directory = Path.GetDirectoryName(directory);
            }
            return directory;
        }
    }
}

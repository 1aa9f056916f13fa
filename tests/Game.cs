using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Velterel.Constants;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AbcSong.Tests
{
    // One game session per test: its own data folder, printed output captured, the content server
    // offline unless given, the installed apps and culture set for the test and restored after it.
    public sealed class Game : IDisposable
    {
        public const string Home = "Game/Root/Home(Clone)";
        public const string Gate = "Popups/ParentalGate(Clone)";
        public const string Offer = "Popups/CrossAppOffer(Clone)";
        /// <summary>
        /// Index plus one is the number, so ONE is 1 and NINE is 9; GateNumbers relies on this
        /// order.
        /// </summary>
        static readonly string[] Numbers = { "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE" };
        /// <summary>
        /// Found once per test run by climbing from the build output folder to the one holding
        /// AbcSong.sln.
        /// </summary>
        public static readonly string Root = FindRoot();

        readonly TextWriter _console = Console.Out;
        readonly StringWriter _out = new StringWriter();
        readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// A new Guid folder per session keeps each test's saved data apart; Server sits beside it
        /// with a -server suffix.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), "abc-tests", Guid.NewGuid().ToString("N"));

        public string Server { get { return Data + "-server"; } }

        // manifest: the content server's manifest.json, served from Server with loc.json, img.png and video.mp4 beside it.
        public Game(string installedApps = null, string manifest = null, string culture = "en-US")
        {
            Environment.SetEnvironmentVariable("ABC_INSTALLED_APPS", installedApps);
            // The URL always points at Server, even when no manifest is given; then the folder is
            // never created, and the Settings test expects the not-reachable message.
            Config.ContentServerUrl = "file://" + Server + "/";
            if (manifest != null)
            {
                Directory.CreateDirectory(Server);
                File.WriteAllText(Path.Combine(Server, "manifest.json"), manifest);
                // loc.json maps ONE to One! for en_us, which ContentUpdate checks. img.png is a
                // copy of the shipped offer image 1, and video.mp4 is three bytes.
                File.WriteAllText(Path.Combine(Server, "loc.json"), "{\"localization\": [{\"id\": \"ONE\", \"en_us\": \"One!\"}]}");
                File.Copy(Path.Combine(Root, "src/Assets/StreamingAssets/Offers/1.png"), Path.Combine(Server, "img.png"));
                File.WriteAllBytes(Path.Combine(Server, "video.mp4"), new byte[] { 1, 2, 3 });
            }
            // Culture and output are set before Player.Reset, so whatever the reset reads or
            // prints already belongs to this session.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            Console.SetOut(_out);
            Player.Reset(Data, Path.Combine(Root, "src/Assets/Resources"), Path.Combine(Root, "src/Assets/StreamingAssets"));
        }

        // A manifest offering offer and opportunity "9" (image and icon at image) and the English video.
        public static string Manifest(int localization, int offers, int opportunities, int video, string image = "img.png")
        {
            // With $$, single braces stay literal JSON and {{...}} inserts values; Manifest(0, 0,
            // 2, 0) gives versions 0, 0, 2 and 0 to localization, offers, opportunities and video.
            return $$"""
                {"localization": {"version": "{{localization}}", "url": "loc.json"},
                 "offers": {"version": "{{offers}}", "items": [{"id": "9", "version": "1", "imageVersion": "1", "imageUrl": "{{image}}",
                   "top": "Play in the band", "bottom": "Ages 1 to 3", "rating": "4.9", "storeUrl": "{{BandUrl}}", "bundleId": "com.velterel.band"}]},
                 "opportunities": {"version": "{{opportunities}}", "items": [{"id": "9", "version": "2", "iconVersion": "1", "iconUrl": "{{image}}",
                   "name": "Animal Band", "about": "Play in the band", "storeUrl": "{{BandUrl}}", "bundleId": "com.velterel.band"}]},
                 "video": {"ENG": {"version": "{{video}}", "url": "video.mp4"} } }
                """;
        }

        public const string BandUrl = "https://play.google.com/store/apps/details?id=com.velterel.band";

        // Starts (again) from scene 0, as the player does.
        public Game Start()
        {
            Program.Start(Data);
            return this;
        }

        // Starts and lets the splash and the game cover run to the home screen.
        public Game ToHome()
        {
            Start();
            // Eight seconds is the whole budget for reaching home; a test using ToHome fails here
            // if Home is missing.
            Player.Wait(8);
            Assert.NotNull(Player.Find(Home));
            return this;
        }

        // What was printed since the last call.
        public string Output()
        {
            string text = _out.ToString();
            // Clearing the builder empties the buffer in place, so the writer installed as
            // Console.Out keeps working.
            _out.GetStringBuilder().Clear();
            return text;
        }

        public static void Tap(string path, float wait = 0)
        {
            // Fails the test when Player.Tap returns false, then runs one Player.Step before the
            // optional wait, which is 0 by default.
            Assert.True(Player.Tap(path), "no such object: " + path);
            Player.Step();
            Player.Wait(wait);
        }

        public static string Text(string path)
        {
            GameObject go = Player.Find(path);
            Assert.True(go != null, "no such object: " + path);
            // Looks for TextMeshPro first, then TextMeshProUGUI, then UI.Text.
            if (go.GetComponent<TextMeshPro>() != null)
                return go.GetComponent<TextMeshPro>().text;
            if (go.GetComponent<TextMeshProUGUI>() != null)
                return go.GetComponent<TextMeshProUGUI>().text;
            return go.GetComponent<UnityEngine.UI.Text>().text;
        }

        // The gate's three numbers, read from its question.
        public static int[] GateNumbers()
        {
            // Strips rich-text tags such as <color=...> so coloured words still match. Each
            // comma-separated word then maps through Numbers, e.g. "TWO, SEVEN, ONE" gives 2, 7,
            // 1, and an unknown word gives 0.
            string quest = Regex.Replace(Text(Gate + "/Quest"), "<[^>]+>", "");
            return quest.Split(", ").Select(word => Array.IndexOf(Numbers, word) + 1).ToArray();
        }

        public static void TapNumber(int number)
        {
            Tap(Gate + "/Toggles/" + number);
        }

        public static void OpenOffers()
        {
            Tap(Home + "/Burger");
            PassGate();
            Player.Wait(1);
            Assert.NotNull(Player.Find("Game/Offers(Clone)"));
        }

        public static void PassGate()
        {
            // Waits 1 s before reading the gate's question and 1 s after the last number is
            // tapped.
            Player.Wait(1);
            foreach (int number in GateNumbers())
                TapNumber(number);
            Player.Wait(1);
        }

        public void Dispose()
        {
            // Restores the console and culture captured at construction and clears the variable.
            // Both folders are then deleted with their contents when present; Server exists only
            // if a manifest was given.
            Console.SetOut(_console);
            CultureInfo.CurrentCulture = _culture;
            Environment.SetEnvironmentVariable("ABC_INSTALLED_APPS", null);
            foreach (string folder in new[] { Data, Server })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        static string FindRoot()
        {
            string directory = AppContext.BaseDirectory;
            // Walks up parent folders until one holds AbcSong.sln.
            while (!File.Exists(Path.Combine(directory, "AbcSong.sln")))
                directory = Path.GetDirectoryName(directory);
            return directory;
        }
    }
}

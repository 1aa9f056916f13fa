/*
 * Each test opens a Game session in a using block, so Dispose restores the console, the culture
 * and ABC_INSTALLED_APPS and deletes the session's folders even when an assert fails. Most tests
 * start through ToHome. They drive the game with Game.Tap and the Player calls, then assert on
 * objects found by scene path, on text printed to the console, and on PlayerPrefs and model state.
 * Game.Output returns and clears what was printed, so a test calls it once to drop earlier output
 * before the action it checks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Xunit;

namespace AbcSong.Tests
{
    // One test per feature of the game, each from where the player reaches it.
    public class FeatureTests
    {
        /// <summary>
        /// Uses Start, not ToHome, so the splash can be checked while it fades: once halfway
        /// through Config.FadingDuration and once just past its end.
        /// </summary>
        [Fact]
        public void Splash()
        {
            using (var game = new Game().Start())
            {
                Player.Step(2);
                Assert.Contains("PlayFullScreenMovie: splashvideo.mp4", game.Output());
                var group = Player.Find("SplashVideo").GetComponent<CanvasGroup>();
                // At half the fade the alpha must sit between 0.3 and 0.7, and neither the cover
                // colour nor the Game object may have appeared.
                Player.Wait(Config.FadingDuration / 2);
                Assert.InRange(group.alpha, 0.3f, 0.7f);
                Assert.NotEqual((Color)Colors.GameCoverBackgroundColor, Camera.main.backgroundColor);
                Assert.Null(Player.Find("Game"));
                // The second half plus 0.2 s of slack ends the fade, so the splash must be gone
                // and Game must exist.
                Player.Wait(Config.FadingDuration / 2 + 0.2f);
                Assert.Null(Player.Find("SplashVideo"));
                Assert.NotNull(Player.Find("Game"));
            }
        }

        [Fact]
        public void StartUp()
        {
            using (var game = new Game().Start())
            {
                // After 1.5 s the cover is up and has printed its music, its title sound and the
                // analytics session start.
                Player.Wait(1.5f);
                Assert.NotNull(Player.Find("Game/GameCover(Clone)"));
                string output = game.Output();
                Assert.Contains("[sound] play MainMenu", output);
                Assert.Contains("[sound] play GameName", output);
                Assert.Contains("Analytics: session started", output);
                // Game.Tap fails the test if the path is missing, steps once, then waits 1.5 s;
                // the boing must play and the home screen must exist by then.
                Game.Tap("Game/GameCover(Clone)", 1.5f);
                Assert.Contains("[sound] play ui_boing", game.Output());
                Assert.NotNull(Player.Find(Game.Home));
            }
        }

        [Fact]
        public void Home()
        {
            using (var game = new Game().ToHome())
            {
                // Drops the start-up output so the sound checks below see only what the taps
                // print.
                game.Output();
                // Both of Scott_2's sounds are expected within the 2.5 s wait; the Emma2 tap then
                // has to print amor.
                Game.Tap(Game.Home + "/Characters/Scott_2", 2.5f);
                string output = game.Output();
                Assert.Contains("[sound] play alegria4", output);
                Assert.Contains("[sound] play dyno", output);
                Game.Tap(Game.Home + "/Characters/Emma2", 2.5f);
                Assert.Contains("[sound] play amor", game.Output());
                // In a default session, with no installed apps and no content server files,
                // ABCToyland shows WantLoad and the video has no Sparks; ContentUpdate checks that
                // Sparks appears once content is served.
                Assert.True(Player.Find(Game.Home + "/ABCToyland/WantLoad").activeSelf);
                Assert.Null(Player.Find(Game.Home + "/Video/Sparks"));
            }
        }

        [Fact]
        public void SongVideo()
        {
            using (var game = new Game().ToHome())
            {
                game.Output();
                Game.Tap(Game.Home + "/Video", 3);
                string output = game.Output();
                // The first tap plays the full-screen video, cancels notification 1 and shows the
                // one-day cross-app offer; the Tab is absent while the offer is up.
                Assert.Contains("PlayFullScreenMovie: video.mp4 (Full, AspectFill)", output);
                Assert.Contains("[notification] cancel 1", output);
                Assert.Contains("Offering1Day", output);
                Assert.Equal("Learn the alphabet while playing", Game.Text(Game.Offer + "/Offer/Top"));
                Assert.Null(Player.Find(Game.Home + "/Tab"));
                // After the offer is closed, a second video tap shows no offer, the Tab is back,
                // and the AdMobRules_openSong count in PlayerPrefs has reached 2 for the two taps.
                Game.Tap(Game.Offer + "/Close", 1);
                Game.Tap(Game.Home + "/Video", 3);
                Assert.Null(Player.Find(Game.Offer));
                Assert.NotNull(Player.Find(Game.Home + "/Tab"));
                Assert.Equal(2, PlayerPrefs.GetInt("AdMobRules_openSong", 0));
            }
        }

        [Fact]
        public void Letters()
        {
            using (var game = new Game().ToHome())
            {
                Game.Tap(Game.Home + "/Letters", 3);
                const string letters = "Game/Root/Letters(Clone)";
                Transform animations = Player.Find(letters + "/Animations").transform;
                // All 26 letters must be built as AnimationItem children. The positions then check
                // the grid: B lies right of A on the same row, and J lies on a lower row.
                Assert.Equal(26, animations.GetComponentsInChildren<Velterel.View.LettersItems.AnimationItem>().Length);
                Assert.NotNull(Player.Find(letters + "/Background/Background"));
                Vector3 a = animations.Find("A").localPosition, b = animations.Find("B").localPosition, j = animations.Find("J").localPosition;
                Assert.True(b.x > a.x && a.y == b.y && j.y < a.y);
                game.Output();
                Game.Tap(letters + "/Animations/B", 0.5f);
                string output = game.Output();
                // Splitting on the sound line gives one piece more than the number of matches, so
                // 3 pieces mean B's sound was printed exactly twice within 0.5 s.
                Assert.Equal(2, output.Split("[sound] play B").Length - 1);
                // Back must return to the home screen with its Tab.
                Game.Tap(letters + "/Back", 3);
                Assert.NotNull(Player.Find(Game.Home + "/Tab"));
            }
        }

        [Fact]
        public void ParentalGate()
        {
            using (var game = new Game().ToHome())
            {
                Game.Tap(Game.Home + "/Burger", 1);
                // GateNumbers reads the three number words from the question. They must be
                // distinct and between 1 and 9, the range of Game's word table.
                int[] numbers = Game.GateNumbers();
                Assert.Equal(3, numbers.Distinct().Count());
                Assert.All(numbers, n => Assert.InRange(n, 1, 9));
                Game.TapNumber(numbers[0]);
                Game.TapNumber(numbers[1]);
                // After the first two numbers are tapped in the asked order, the question must
                // hold exactly two <color= tags, counted as pieces minus one.
                Assert.Equal(2, Game.Text(Game.Gate + "/Quest").Split("<color=").Length - 1);
                // The third number completes the gate; 2 s later it is gone and the Offers screen
                // is open.
                Game.TapNumber(numbers[2]);
                Player.Wait(2);
                Assert.Null(Player.Find(Game.Gate));
                Assert.NotNull(Player.Find("Game/Offers(Clone)"));
            }
        }

        [Fact]
        public void Offers()
        {
            // com.velterel.abct is reported as installed through ABC_INSTALLED_APPS, which the
            // Game constructor sets.
            using (var game = new Game(installedApps: "com.velterel.abct").ToHome())
            {
                Game.OpenOffers();
                const string offers = "Game/Offers(Clone)", item = offers + "/Scroll/Content/OfferItem(Clone)";
                // The first offer item must show its headline, a 4.2 rating and a loaded image
                // sprite.
                Assert.Equal("Learn the alphabet while playing", Game.Text(item + "/Top"));
                Assert.Equal("4.2", Game.Text(item + "/Rating"));
                Assert.NotNull(Player.Find(item + "/Image").GetComponent<UnityEngine.UI.Image>().sprite);
                game.Output();
                // Download on this screen opens the store link at once: the URL is printed, and
                // the gate already passed in OpenOffers is not asked again.
                Game.Tap(item + "/Download", 1);
                Assert.Contains("OpenURL: " + ContentModel.AbctLink, game.Output());
                Assert.Null(Player.Find(Game.Gate));
                // The Logo opens the AboutUs popup, and its Close button must remove it.
                Game.Tap(offers + "/Logo", 1);
                Game.Tap("Popups/AboutUs(Clone)/Close", 1);
                Assert.Null(Player.Find("Popups/AboutUs(Clone)"));
                // Back returns home, where the cross-app offer popup now shows its Facebook part
                // and no Offer part.
                Game.Tap(offers + "/Back", 3);
                Assert.NotNull(Player.Find(Game.Home));
                Assert.NotNull(Player.Find(Game.Offer + "/Facebook"));
                Assert.Null(Player.Find(Game.Offer + "/Offer"));
            }
        }

        [Fact]
        public void Settings()
        {
            using (var game = new Game().ToHome())
            {
                Game.OpenOffers();
                Game.Tap("Game/Offers(Clone)/Gear", 2);
                const string settings = "Game/Settings(Clone)";
                // Casts 1 to 8 to LocalizationLanguage. Each value's enum name is also the child's
                // name under Languages/Content, so all eight entries must exist.
                foreach (LocalizationLanguage language in Enumerable.Range(1, 8))
                    Assert.NotNull(Player.Find(settings + "/Languages/Content/" + language));
                // A first tap only selects the entry, and the Language label reads French.
                Game.Tap(settings + "/Languages/Content/French", 0.5f);
                Assert.Equal("French", Game.Text(settings + "/Language"));
                game.Output();
                // A second tap on the same entry applies it. With no content server files the game
                // prints that the server is not reachable, yet the model's language is French and
                // it is stored under the language key.
                Game.Tap(settings + "/Languages/Content/French", 2);
                Assert.Contains("content server not reachable", game.Output());
                Assert.Equal(LocalizationLanguage.French, LocalizationModel.CurrentLanguage);
                Assert.Equal((int)LocalizationLanguage.French, PlayerPrefs.GetInt("language", 0));
                // Reopening the settings shows the label in the chosen language's own name.
                Game.Tap("Game/Offers(Clone)/Gear", 2);
                Assert.Equal("Français", Game.Text(settings + "/Language"));
            }
        }

        [Fact]
        public void Opportunities()
        {
            // Manifest(0, 0, 2, 0) gives a non-zero version only to the opportunities section. So
            // Animal Band, opportunity 9, has to appear as entry Opportunity6 with its New mark.
            using (var game = new Game(manifest: Game.Manifest(0, 0, 2, 0)).ToHome())
            {
                Game.Tap(Game.Home + "/Letters", 3);
                Game.Tap("Game/Root/Letters(Clone)/Back", 3);
                Game.Tap(Game.Home + "/Tab", 2);
                const string panel = Game.Home + "/Opportunity(Clone)", item = panel + "/Paper/Container/Content/Opportunity6";
                Assert.Equal("ABC Toyland", Game.Text(panel + "/Paper/Container/Content/Opportunity0/Name"));
                Assert.Equal("Animal Band", Game.Text(item + "/Name"));
                Assert.NotNull(Player.Find(item + "/New"));
                // Tapping the item puts its about text in the DavidWithBubble bubble.
                Game.Tap(item, 1);
                Assert.Equal("Play in the band", Game.Text(panel + "/DavidWithBubble/Bubble/Text"));
                game.Output();
                // Download here is gated: PassGate answers the gate, then the manifest's store URL
                // must be printed and the New mark removed.
                Game.Tap(item + "/Download");
                Game.PassGate();
                Assert.Contains("OpenURL: " + Game.BandUrl, game.Output());
                Assert.Null(Player.Find(item + "/New"));
                Game.Tap(panel + "/Cross", 1);
                Assert.Null(Player.Find(panel));
            }
        }

        [Fact]
        public void CrossAppOffers()
        {
            using (var game = new Game().ToHome())
            {
                // The null check runs before each visit, so it covers the start and the first two
                // returns. Only after the third return from Letters must the offer show.
                for (int exit = 1; exit <= 3; exit++)
                {
                    Assert.Null(Player.Find(Game.Offer));
                    Game.Tap(Game.Home + "/Letters", 3);
                    Game.Tap("Game/Root/Letters(Clone)/Back", 3);
                }
                Assert.Equal("Learn the alphabet while playing", Game.Text(Game.Offer + "/Offer/Top"));
                // Its Download is gated; once PassGate answers it, AbctLink is opened and the
                // popup closes.
                Game.Tap(Game.Offer + "/Download");
                Game.PassGate();
                Assert.Contains("OpenURL: " + ContentModel.AbctLink, game.Output());
                Assert.Null(Player.Find(Game.Offer));
            }
        }

        [Fact]
        public void LocalNotifications()
        {
            using (var game = new Game().ToHome())
            {
                // The first start-up schedules notification 1 with the daily practice banner and
                // the first offering-cycle message.
                string first = game.Output();
                Assert.Contains("[notification] set 1 in", first);
                Assert.Contains("ABC Song / Practice the ABC song today! (banner)", first);
                Assert.Contains("ABC Song / " + LocalNotificationsModel.OfferingCycleMessages[0] + " (banner_abct)", first);
                // A second ToHome in the same session starts again from scene 0. The practice text
                // is not printed again, notification 3 is cancelled, and the four-day offering
                // message is set instead.
                game.ToHome();
                string second = game.Output();
                Assert.DoesNotContain("Practice the ABC song today!", second);
                Assert.Contains("[notification] cancel 3", second);
                Assert.Contains(LocalNotificationsModel.Offering4DaysMessage + " (banner_abct)", second);
            }
        }

        [Fact]
        public void ContentUpdate()
        {
            // Manifest(2, 2, 2, 1) gives every section a non-zero version. The served files must
            // be saved into the data folder: loc.json as localization.json, img.png as both
            // images, and video.mp4.
            using (var game = new Game(manifest: Game.Manifest(2, 2, 2, 1)).ToHome())
            {
                foreach (string file in new[] { "localization.json", "Offers/9.png", "Opportunities/9.png", "video.mp4" })
                    Assert.True(File.Exists(Path.Combine(game.Data, file)), file);
                // Within ToHome's 8 s the video must be fully loaded, ONE must read One!, offer
                // and opportunity 9 must have their images, Sparks must show and offers version 2
                // must be stored.
                Assert.Equal(1, ContentService.VideoProgress);
                Assert.Equal("One!", LocalizationModel.GetStringFor("ONE"));
                Assert.Contains(ContentModel.GetOffers(), o => o.Id == "9" && o.Top == "Play in the band" && o.ImageLoaded == 1);
                Assert.Contains(ContentModel.GetOpportunities(), o => o.Name == "Animal Band" && o.IconLoaded == 1);
                Assert.NotNull(Player.Find(Game.Home + "/Video/Sparks"));
                Assert.Equal("2", PlayerPrefs.GetString(ContentModel.OffersVersionKey, null));
            }
        }

        [Fact]
        public void InstalledApps()
        {
            using (var game = new Game().ToHome())
            {
                // The session starts with no installed apps. The variable is then set mid-session
                // and Player.Resume is called, after which Loaded replaces WantLoad, AbctLink
                // counts as opened and the installed count is 1.
                Assert.NotNull(Player.Find(Game.Home + "/ABCToyland/WantLoad"));
                Assert.Equal(0, ContentModel.GetInstalledAppsNumber());
                Environment.SetEnvironmentVariable("ABC_INSTALLED_APPS", "com.velterel.abct");
                Player.Resume();
                Assert.Null(Player.Find(Game.Home + "/ABCToyland/WantLoad"));
                Assert.NotNull(Player.Find(Game.Home + "/ABCToyland/Loaded"));
                Assert.True(ContentModel.IsUrlOpened(ContentModel.AbctLink));
                Assert.Equal(1, ContentModel.GetInstalledAppsNumber());
            }
        }

        [Fact]
        public void Localization()
        {
            // The es-US culture has to select SpanishLatam, whose strings give UNO for ONE and
            // Francés for French.
            using (var game = new Game(culture: "es-US").ToHome())
            {
                Assert.Equal(LocalizationLanguage.SpanishLatam, LocalizationModel.CurrentLanguage);
                Assert.Equal("UNO", LocalizationModel.GetStringFor("ONE"));
                Assert.Equal("Francés", LocalizationModel.GetLanguageLocaleName(LocalizationLanguage.French));
            }
        }

        [Fact]
        public void StoreLinks()
        {
            using (var game = new Game().ToHome())
            {
                game.Output();
                // Opens KCWLink directly. After 4 s the URL must be printed and recorded as
                // opened, yet it must enter neither cycle list in PlayerPrefs.
                ContentService.OpenStoreUrl(ContentModel.KCWLink);
                Player.Wait(4);
                string output = game.Output();
                Assert.Contains("OpenURL: " + ContentModel.KCWLink, output);
                Assert.True(ContentModel.IsUrlOpened(ContentModel.KCWLink));
                Assert.DoesNotContain("KidsColoringWorld", PlayerPrefs.GetString("app_cycle", null));
                Assert.DoesNotContain("KidsColoringWorld", PlayerPrefs.GetString("CycleUrlsKey", null));
                // Taking the substring from the first OpenURL limits the banner check to output
                // printed after the link opened. IndexOf cannot return -1 here, since the Contains
                // check above passed.
                Assert.DoesNotContain("(banner_kcw)", output.Substring(output.IndexOf("OpenURL")));
            }
        }

        [Fact]
        public void BackKey()
        {
            using (var game = new Game().ToHome())
            {
                Game.Tap(Game.Home + "/Letters", 3);
                // On Letters the back key must return home just as the Back button does.
                Player.PressBack();
                Player.Wait(3);
                Assert.NotNull(Player.Find(Game.Home + "/Tab"));
                Game.Tap(Game.Home + "/Burger", 1);
                game.Output();
                // On the gate the back key plays GateWrong and closes the gate without opening the
                // Offers screen.
                Player.PressBack();
                Player.Wait(1);
                Assert.Contains("[sound] play GateWrong", game.Output());
                Assert.Null(Player.Find(Game.Gate));
                Assert.Null(Player.Find("Game/Offers(Clone)"));
            }
        }

        [Fact]
        public void Sound()
        {
            using (var game = new Game().ToHome())
            {
                // The controller's audio sources are read directly so their volumes can be
                // checked.
                var audio = Player.Find("AudioObjectController").GetComponent<AudioObjectController>();
                game.Output();
                // Starting music fades: after 0.5 s the volume is partway (0.2 to 0.8) and Piano
                // is not yet printed; after 3 s in all it is printed and the volume is 1 to two
                // decimals.
                SoundService.PlaySound("Piano", SoundService.SoundType.Music);
                Player.Wait(0.5f);
                Assert.InRange(audio.musicSource.volume, 0.2f, 0.8f);
                Assert.DoesNotContain("play Piano", game.Output());
                Player.Wait(2.5f);
                Assert.Contains("[sound] play Piano", game.Output());
                Assert.Equal(1f, audio.musicSource.volume, 2);

                // The two IP sounds play one after the other, while dyno and robot play at once on
                // sfx sources 0 and 1. A localized sound then leaves sfx source 1 and IP source 0
                // at volume 0.3.
                SoundService.PlayConsecutiveSounds(SoundService.SoundType.IP, "Lio/alegria4", "Lio/wiii");
                SoundService.PlaySound("Game/dyno");
                SoundService.PlaySound("Game/robot");
                Assert.True(audio.sfxSources[0].isPlaying && audio.sfxSources[1].isPlaying);
                SoundService.PlayLocalizedSound("A");
                Assert.Equal(0.3f, audio.sfxSources[1].volume, 2);
                Assert.Equal(0.3f, audio.ipSources[0].volume, 2);
                string output = game.Output();
                Assert.Contains("[sound] play alegria4", output);
                // wiii is held back until the first consecutive sound has had a further 0.5 s.
                Assert.DoesNotContain("wiii", output);
                Player.Wait(0.5f);
                Assert.Contains("[sound] play wiii", game.Output());
            }
        }

        [Fact]
        public void Ads()
        {
            using (var game = new Game().ToHome())
            {
                // An interstitial is requested at start; the first Letters round trip shows none,
                // and the second shows one.
                Assert.Contains("RequestInterstitial", game.Output());
                Game.Tap(Game.Home + "/Letters", 3);
                Game.Tap("Game/Root/Letters(Clone)/Back", 3);
                Assert.DoesNotContain("[ads] show interstitial", game.Output());
                Game.Tap(Game.Home + "/Letters", 3);
                Game.Tap("Game/Root/Letters(Clone)/Back", 3);
                Assert.Contains("[ads] show interstitial", game.Output());
            }
        }

        [Fact]
        public void Analytics()
        {
            using (var game = new Game().ToHome())
            {
                game.Output();
                // Opening the gate from Home and closing it logs both events with the Home source,
                // and entering Letters logs CollectiblesOpened.
                Game.Tap(Game.Home + "/Burger", 2);
                Game.Tap(Game.Gate + "/Close", 1);
                Game.Tap(Game.Home + "/Letters", 3);
                string output = game.Output();
                Assert.Contains("Analytics: HomeBurgerTap", output);
                Assert.Contains("Analytics: ParentalGateOpened | Home", output);
                Assert.Contains("Analytics: ParentalCloseTap | Home", output);
                Assert.Contains("Analytics: CollectiblesOpened", output);
                // HomeTimeSpent prints seconds, parsed here with the invariant culture. The value
                // must be 3 to 5 s, and the waits after the Burger and Close taps alone add up to
                // 3 s.
                var spent = System.Text.RegularExpressions.Regex.Match(output, @"Analytics: HomeTimeSpent \| ([0-9.]+) s");
                Assert.InRange(float.Parse(spent.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 3f, 5f);
            }
        }

        [Fact]
        public void Armatures()
        {
            // Needs only a Game session, not a started game.
            using (new Game())
            {
                var armature = Velterel.View.Utils.ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.CollectiblesDirectory + "A/", "A");
                armature.Animation.AdvanceTime(0.1f);
                int completed = 0;
                // OnComplete is attached after the first 0.1 s advance, so only the play of anim
                // started next is counted.
                armature.Animation.OnComplete = () => completed++;
                armature.Animation.GotoAndPlay("anim");
                // 1.4 s of world clock time must not finish anim, but 0.2 s more (1.6 s in all)
                // must. Afterwards it has stopped, has a non-zero width and can be given
                // BoxCollider2D children.
                Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.AdvanceTime(1.4f);
                Assert.Equal(0, completed);
                Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.AdvanceTime(0.2f);
                Assert.Equal(1, completed);
                Assert.False(armature.Animation.IsPlaying);
                Assert.True(armature.GetLocalBounds().size.x > 0);
                armature.AddBox2DColliders();
                Assert.NotEmpty(armature.Display.UnityTransform.GetComponentsInChildren<BoxCollider2D>());
            }
        }

        [Fact]
        public void Utilities()
        {
            // A 4 by 2 quad with a centred pivot spans -2 to 2 in x and -1 to 1 in y, its vertices
            // going (-2,-1), (-2,1), (2,1), (2,-1).
            Mesh quad = Velterel.View.Utils.MeshUtil.CreateQuadMesh(new Vector2(4, 2), new Vector2(0.5f, 0.5f));
            Assert.Equal(new[] { -2f, -2f, 2f, 2f }, quad.vertices.Select(v => v.x));
            Assert.Equal(new[] { -1f, 1f, 1f, -1f }, quad.vertices.Select(v => v.y));
            // Fit scales 4x2 into 8x8 by the smaller factor, 2, giving 8x4; Fill uses the larger
            // factor, 4, giving 16x8.
            Assert.Equal(new Vector2(8, 4), Velterel.View.Utils.RectUtil.Fit(new Vector2(4, 2), new Vector2(8, 8)));
            Assert.Equal(new Vector2(16, 8), Velterel.View.Utils.RectUtil.Fill(new Vector2(4, 2), new Vector2(8, 8)));
            // FF8000 gives red 1, green 128/255 and blue 0, with alpha 1 when no alpha digits are
            // given.
            Color orange = Velterel.View.Utils.ColorUtil.FromHex("FF8000");
            Assert.Equal(new Color(1, 128 / 255f, 0, 1), orange);
            // A mesh without vertex colours builds without an error.
            using (var game = new Game())
            {
                var uiMesh = new GameObject("UIMesh");
                // The object stays inactive while the private _mesh field is set by reflection, so
                // that activating it afterwards works on that mesh, which has no colours.
                uiMesh.SetActive(false);
                typeof(Velterel.View.Components.UIMesh).GetField("_mesh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(uiMesh.AddComponent<Velterel.View.Components.UIMesh>(), new Mesh { vertices = quad.vertices, triangles = quad.triangles });
                uiMesh.SetActive(true);
                Assert.DoesNotContain("Exception", game.Output());
            }
        }
    }
}

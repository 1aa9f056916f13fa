/*
 * xUnit tests for the app's behaviour rules: the parental gate, local notification dates and
 * cycles, popup offers, the home tab, content persistence, localization, ad counting, content
 * updates and the settings language scroller. Each test creates a Game in a using block, usually
 * moved to the home screen with ToHome. It drives the app through static helpers that tap UI
 * paths, wait, or call services directly. Results are checked against found scene objects, UI
 * text, PlayerPrefs values and the log text returned by game.Output. Calls to game.Output whose
 * result is thrown away clear the earlier log, so the next Output holds only what the checked step
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.Viperstudio.Utils;
using UnityEngine;
using Velterel.Model;
using Velterel.Service;
using Xunit;

namespace AbcSong.Tests
{
    public class ParentalGateRules
    {
        /// <summary>
        /// Returns the smallest number from 1 to 9 that is not one of the gate's numbers, so
        /// tapping it is always a mistake. First throws if all nine are gate numbers.
        /// </summary>
        static int Wrong()
        {
            return Enumerable.Range(1, 9).First(n => !Game.GateNumbers().Contains(n));
        }

        [Fact]
        public void WrongTapStartsOverWithTheSameNumbers()
        {
            using (var game = new Game().ToHome())
            {
                // Tapping the Burger button on the home screen opens the gate. The second argument
                // to Tap is reused as a wait of one.
                Game.Tap(Game.Home + "/Burger", 1);
                int[] numbers = Game.GateNumbers();
                Game.TapNumber(numbers[0]);
                // A correct tap marks progress by adding a color tag to the quest text.
                Assert.Contains("<color=", Game.Text(Game.Gate + "/Quest"));
                // A wrong tap, after a one-second wait, must clear the color tag and every toggle
                // while keeping the same gate numbers.
                Game.TapNumber(Wrong());
                Player.Wait(1);
                Assert.DoesNotContain("<color=", Game.Text(Game.Gate + "/Quest"));
                Assert.All(Player.Find(Game.Gate + "/Toggles").GetComponentsInChildren<UnityEngine.UI.Toggle>(), t => Assert.False(t.isOn));
                Assert.Equal(numbers, Game.GateNumbers());
                foreach (int number in numbers)
                    Game.TapNumber(number);
                // Entering all the numbers in order passes the gate. After two seconds the Offers
                // popup has been created.
                Player.Wait(2);
                Assert.NotNull(Player.Find("Game/Offers(Clone)"));
            }
        }

        [Fact]
        public void FailsAfterMoreThanFourMistakesAtOnePosition()
        {
            using (var game = new Game().ToHome())
            {
                Game.Tap(Game.Home + "/ABCToyland", 1);
                int first = Game.GateNumbers()[0];
                // Four wrong taps, then one right tap, then five wrong taps still leave the gate
                // open.
                for (int i = 0; i < 4; i++)
                    Game.TapNumber(Wrong());
                Game.TapNumber(first);
                Game.TapNumber(Wrong());
                for (int i = 0; i < 4; i++)
                    Game.TapNumber(Wrong());
                Player.Wait(1);
                Assert.NotNull(Player.Find(Game.Gate));
                // Clears the log, so the next Output holds only what the final wrong tap caused.
                game.Output();
                Game.TapNumber(Wrong());
                Player.Wait(1);
                string output = game.Output();
                Assert.Contains("[sound] play GateWrong", output);
                // The fail event is named after the home button that opened the gate.
                Assert.Contains("Analytics: HomeABCToylandParentalGateFail", output);
                Assert.Null(Player.Find(Game.Gate));
            }
        }

        [Fact]
        public void CloseFails()
        {
            using (var game = new Game().ToHome())
            {
                Game.Tap(Game.Home + "/ABCToyland", 1);
                // Closing the gate counts as a fail but opens no URL. The button that opened the
                // gate shows its WantLoad child afterwards.
                Game.Tap(Game.Gate + "/Close", 1);
                string output = game.Output();
                Assert.Contains("Analytics: HomeABCToylandParentalGateFail", output);
                Assert.DoesNotContain("OpenURL", output);
                Assert.Null(Player.Find(Game.Gate));
                Assert.NotNull(Player.Find(Game.Home + "/ABCToyland/WantLoad"));
            }
        }
    }

    public class NotificationRules
    {
        /// <summary>
        /// Writes the install day, install year and entered count before the model is created and
        /// loaded, so Load sees this install.
        /// </summary>
        static ILocalNotificationsModel Installed(DateTime day)
        {
            PlayerPrefs.SetInt("abcSong_install_day", day.DayOfYear);
            PlayerPrefs.SetInt("abcSong_install_year", day.Year);
            PlayerPrefs.SetInt("app_entered_times", 1);
            ILocalNotificationsModel model = new LocalNotificationsModel();
            model.Load();
            return model;
        }

        [Fact]
        public void DatesFollowTheInstallDay()
        {
            using (new Game())
            {
                ILocalNotificationsModel model = Installed(new DateTime(2035, 1, 3));
                // Offsets from the install day, at 18:00 unless stated: one day for the first
                // retention and offer messages, two for the second retention message, and four for
                // the four-day offer. The Saturday offer is ten days later at 11:00, and the
                // Wednesday offer is twenty-eight days later.
                Assert.Equal(new DateTime(2035, 1, 4, 18, 0, 0), model.GetNotificationDate(LocalNotificationsModel.Retension1Day));
                Assert.Equal(new DateTime(2035, 1, 4, 18, 0, 0), model.GetNotificationDate(LocalNotificationsModel.Offering1Day));
                Assert.Equal(new DateTime(2035, 1, 5, 18, 0, 0), model.GetNotificationDate(LocalNotificationsModel.Retension2Days));
                Assert.Equal(new DateTime(2035, 1, 7, 18, 0, 0), model.GetNotificationDate(LocalNotificationsModel.Offering4Days));
                Assert.Equal(new DateTime(2035, 1, 13, 11, 0, 0), model.GetNotificationDate(LocalNotificationsModel.OfferingEverySaturday));
                Assert.Equal(new DateTime(2035, 1, 31, 18, 0, 0), model.GetNotificationDate(LocalNotificationsModel.OfferingEveryWednesday));
            }
        }

        [Fact]
        public void SevenDaysOfferFallsOnTheNextWeekOfTheInstallDay()
        {
            using (new Game())
            {
                // Installed three days ago, so seven days after install is today plus four,
                // expected at 18:00.
                ILocalNotificationsModel model = Installed(DateTime.Now.AddDays(-3));
                DateTime date = model.GetNotificationDate(LocalNotificationsModel.Offering7Days);
                Assert.Equal(DateTime.Now.Date.AddDays(4).AddHours(18), date);
            }
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(3, 2)]
        [InlineData(5, 0)]
        public void RemovingAnAppKeepsTheCycleOnTheSameMessage(int cycleIndex, int expectedIndex)
        {
            using (new Game())
            {
                ILocalNotificationsModel model = Installed(new DateTime(2035, 1, 3));
                model.CycleIndex = cycleIndex;
                // The expected messages are the cycle without every third entry, those at index 2,
                // 5 and so on, which are the entries removed with the link.
                var remaining = LocalNotificationsModel.OfferingCycleMessages.Where((m, i) => i % 3 != 2).ToList();
                new LocalNotificationsService { LocalNotificationsModel = model }.RemoveUrlFrom(ContentModel.KCWLink);
                Assert.Equal(remaining, model.CycleMessages);
                Assert.DoesNotContain(ContentModel.KCWLink, model.CycleUrls);
                Assert.Equal(new[] { "banner_abct", "banner_123", "banner_abct", "banner_123" }, model.CycleBanners);
                // The index shifts past removed entries: 1 stays 1, and 3 becomes 2 because one
                // removed entry comes before it. Index 5 is itself removed and is expected to
                // become 0.
                Assert.Equal(expectedIndex, model.CycleIndex);
                // Removing an app must not move the next Wednesday and Saturday offer days, given
                // as day-of-year numbers.
                Assert.Equal(24, model.NextWednesdayOfferDay);
                Assert.Equal(13, model.NextSaturdayOfferDay);
            }
        }

        [Fact]
        public void OpeningAbcToylandCancelsItsOffers()
        {
            using (var game = new Game())
            {
                ILocalNotificationsModel model = Installed(new DateTime(2035, 1, 3));
                // Registers two active offer notifications with ids 7 and 8. The log must show
                // both ids cancelled once the app's link is removed.
                model.AddActiveNotification(new LocalNotificationImplementation("7", LocalNotificationsModel.Offering1Day));
                model.AddActiveNotification(new LocalNotificationImplementation("8", LocalNotificationsModel.Offering4Days));
                new LocalNotificationsService { LocalNotificationsModel = model }.RemoveUrlFrom(ContentModel.AbctLink);
                Player.Wait(1);
                string output = game.Output();
                Assert.Contains("[notification] cancel 7", output);
                Assert.Contains("[notification] cancel 8", output);
                Assert.Null(model.GetActiveNotification(LocalNotificationsModel.Offering4Days));
                // The banners left alternate between the two remaining apps.
                Assert.Equal(new[] { "banner_123", "banner_kcw", "banner_123", "banner_kcw" }, model.CycleBanners);
            }
        }

        [Fact]
        public void LastAppLeavingBothCyclesCancelsItsOffersAndSendsNoMore()
        {
            using (var game = new Game().ToHome())
            {
                // After the first two cycle apps have been opened, the log is cleared. Opening the
                // last app should then cancel exactly two notifications, schedule none and throw
                // nothing.
                ContentService.OpenStoreUrl(ContentModel.AbctLink);
                ContentService.OpenStoreUrl(ContentModel.AwesomePark123Link);
                Player.Wait(4);
                game.Output();
                ContentService.OpenStoreUrl(ContentModel.KCWLink);
                Player.Wait(4);
                string output = game.Output();
                Assert.DoesNotContain("Exception", output);
                // Counts cancel lines that end with a line break, matching either LF or CRLF.
                Assert.Equal(2, Regex.Matches(output, @"\[notification\] cancel \d+\r?\n").Count);
                Assert.DoesNotContain("[notification] set", output);
                // Neither stored cycle list may still hold a store link.
                Assert.DoesNotContain("play.google", PlayerPrefs.GetString("CycleUrlsKey", null));
                Assert.DoesNotContain("play.google", PlayerPrefs.GetString("app_cycle", null));
                // Six piano exits would normally include two offer points, since the popup rules
                // show an offer on every third exit. With no app left in the cycle, none appears.
                for (int exit = 1; exit <= 6; exit++)
                    PopupNotificationsService.ReactOnPianoExit();
                Player.Wait(1);
                Assert.Null(Player.Find(Game.Offer));
            }
        }
    }

    public class PopupRules
    {
        /// <summary>
        /// Waits a second, reads the headline of any offer popup, and closes the popup so the next
        /// check starts with none. Returns null when no popup is shown.
        /// </summary>
        static string ShownOffer()
        {
            Player.Wait(1);
            string top = Player.Find(Game.Offer) == null ? null : Game.Text(Game.Offer + "/Offer/Top");
            if (top != null)
                Game.Tap(Game.Offer + "/Close", 1);
            return top;
        }

        [Fact]
        public void EveryThirdLettersExitShowsTheNextAppOfTheCycle()
        {
            using (new Game().ToHome())
            {
                var shown = new List<string>();
                for (int exit = 1; exit <= 12; exit++)
                {
                    PopupNotificationsService.ReactOnPianoExit();
                    // The link is opened after the third exit has already triggered its popup. So
                    // the first offer is still shown, and later offers leave it out of the cycle.
                    if (exit == 3)
                        ContentService.OpenStoreUrl(ContentModel.AbctLink);
                    string top = ShownOffer();
                    if (top != null)
                        shown.Add(exit + " " + top);
                }
                // Offers appear only on exits 3, 6, 9 and 12. After the first one, the cycle
                // alternates between the two apps that are left.
                Assert.Equal(new[] { "3 Learn the alphabet while playing", "6 Learn the numbers in a fun way",
                    "9 Bring drawings to life by coloring them", "12 Learn the numbers in a fun way" }, shown);
            }
        }

        [Fact]
        public void SongExitOfferNotShownOnceAbcToylandWasOpened()
        {
            using (new Game().ToHome())
            {
                ContentService.OpenStoreUrl(ContentModel.AbctLink);
                PopupNotificationsService.ReactOnSongVideoExit();
                Assert.Null(ShownOffer());
            }
        }

        [Fact]
        public void OptionsExitShowsFacebookUntilItWasOpened()
        {
            using (var game = new Game().ToHome())
            {
                PopupNotificationsService.ReactOnOptionsExit();
                Player.Wait(1);
                // Download leads to the gate. Passing it opens the options-exit link and closes
                // the popup. A later options exit then shows nothing.
                Game.Tap(Game.Offer + "/Download");
                Game.PassGate();
                Assert.Contains("OpenURL: " + ContentModel.FacebookLink, game.Output());
                Assert.Null(Player.Find(Game.Offer));
                PopupNotificationsService.ReactOnOptionsExit();
                Player.Wait(1);
                Assert.Null(Player.Find(Game.Offer));
            }
        }

        [Fact]
        public void FirstMenuShowsTheCycleAppWhoseDateHasPassed()
        {
            using (var game = new Game().ToHome())
            {
                DateTime yesterday = DateTime.Now.AddDays(-1);
                // Moves the next Saturday offer date to yesterday and sets the cycle index to 1,
                // so the next visit to home finds a date that has passed.
                PlayerPrefs.SetInt("NextSaturdayOfferDayKey", yesterday.DayOfYear);
                PlayerPrefs.SetInt("NextSaturdayOfferYearKey", yesterday.Year);
                PlayerPrefs.SetInt("CycleIndexKey", 1);
                game.ToHome();
                Assert.Equal("Learn the numbers in a fun way", ShownOffer());
                Assert.Equal(2, PlayerPrefs.GetInt("CycleIndexKey", 0));
                // Dates are compared as year × 1000 + day of year. Day of year never exceeds 366,
                // so this orders by year first, then day.
                Assert.True(PlayerPrefs.GetInt("NextSaturdayOfferYearKey", 0) * 1000 + PlayerPrefs.GetInt("NextSaturdayOfferDayKey", 0)
                    > DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear);
            }
        }

        [Theory]
        [InlineData(2)]
        [InlineData(5)]
        public void AbcToylandOfferShowsOnceAfterOneAndFourDays(int daysAgo)
        {
            using (var game = new Game().ToHome())
            {
                // The install date has not been set yet at this point, and no offer shows.
                Assert.Null(ShownOffer());
                DateTime installed = DateTime.Now.AddDays(-daysAgo);
                PlayerPrefs.SetInt("abcSong_install_day", installed.DayOfYear);
                PlayerPrefs.SetInt("abcSong_install_year", installed.Year);
                game.ToHome();
                Assert.Equal("Learn the alphabet while playing", ShownOffer());
                game.ToHome();
                Assert.Null(ShownOffer());
            }
        }
    }

    public class HomeRules
    {
        [Fact]
        public void TabShowsArrowNewMarkOrUpdateCount()
        {
            using (new Game().ToHome())
            {
                var tab = Player.Find(Game.Home).GetComponentsInChildren<Velterel.View.HomeSubviews.TabSubview>(true)[0];
                // Refreshes the tab, then lists which of the three marker children exist and adds
                // the Number text in quotes.
                Func<string> state = () =>
                {
                    tab.UpdateState(true);
                    return string.Join(" ", new[] { "Simple", "WithCircle", "Arrow" }.Where(n => Player.Find(Game.Home + "/Tab/" + n) != null))
                        + " \"" + Game.Text(Game.Home + "/Tab/Number") + "\"";
                };
                Assert.Equal("WithCircle Arrow \"\"", state());
                // Reports the app with that bundle id as installed, and Player.Resume makes the
                // tab pick this up.
                Environment.SetEnvironmentVariable("ABC_INSTALLED_APPS", "com.velterel.abct");
                Player.Resume();
                Assert.Equal("Simple \"\"", state());
                Opportunity abct = ContentModel.GetOpportunities().First(o => o.StoreUrl == ContentModel.AbctLink);
                // Changing only the version of the installed app gives one pending update, shown
                // as a circle with "1".
                abct.Update("4", abct.IconVersion, abct.IconUrl, abct.Name, abct.About, abct.StoreUrl, abct.BundleId);
                Assert.Equal("WithCircle \"1\"", state());
                // Setting another opportunity's last-opened version to "0" changes the number to
                // "!".
                ContentModel.GetOpportunities().First(o => o != abct).UpdateLastOpened("0");
                Assert.Equal("WithCircle \"!\"", state());
            }
        }
    }

    public class ContentModelRules
    {
        [Fact]
        public void PersistsOffersOpportunitiesVersionsAndOpenedLinks()
        {
            using (new Game())
            {
                IContentModel model = new ContentModel();
                model.Load();
                // A fresh model starts with six offers.
                Assert.Equal(6, model.GetOffers().Length);
                model.AddOffer(new Offer("9", "1", "2", "img.png", "Top", "Bottom", "4.9", Game.BandUrl, "com.velterel.band"));
                model.GetOfferById("9").MarkImageStatus(true);
                model.AddOpenedUrl(ContentModel.KCWLink);
                model.UpdateOffersVersion("5");
                model.UpdateVideoVersion(LocalizationLanguage.French, "3");
                model.UpdateVideoPlayedVersion(LocalizationLanguage.French, "2");
                // Each value is changed and then saved. A second model that loads from scratch
                // must read them all back.
                model.Save();

                IContentModel loaded = new ContentModel();
                loaded.Load();
                Offer offer = loaded.GetOfferByUrl(Game.BandUrl);
                // ImageLoaded is stored as the number 1 after MarkImageStatus(true).
                Assert.Equal(new object[] { "9", "2", "img.png", "Top", "Bottom", "4.9", "com.velterel.band", 1 },
                    new object[] { offer.Id, offer.ImageVersion, offer.ImageUrl, offer.Top, offer.Bottom, offer.Rating, offer.BundleId, offer.ImageLoaded });
                Assert.True(loaded.IsUrlOpened(ContentModel.KCWLink));
                Assert.Equal("2", loaded.GetOpportunityByUrl(ContentModel.KCWLink).LastOpenedVersion);
                Assert.Equal("5", loaded.OffersVersion);
                Assert.Equal("3", loaded.GetVideoVersion(LocalizationLanguage.French));
                // A language whose version was never set reads as "0".
                Assert.Equal("0", loaded.GetVideoVersion(LocalizationLanguage.German));
            }
        }

        [Fact]
        public void InstalledAppsCheckUpdatesStatesAndOpenedLinks()
        {
            using (new Game(installedApps: "com.velterel.abct,com.Velterel.KidsColoringWorld"))
            {
                IContentModel model = new ContentModel();
                model.Load();
                model.AddOpportunity(new Opportunity("9", "1", "1", "0", "", "Band", "", Game.BandUrl, "com.velterel.band"));
                model.AddOpenedUrl(ContentModel.FirstWordsLink);
                int checkedTimes = 0;
                Action counter = () => checkedTimes++;
                // The event is static, so the handler is removed in finally. Otherwise a failing
                // check would leave it attached for later tests.
                ContentModel.OnCheckedDeviceInstalled += counter;
                try
                {
                    model.CheckDeviceInstalledAndUpdate();
                    Opportunity kcw = model.GetOpportunityByUrl(ContentModel.KCWLink);
                    kcw.Update("3", kcw.IconVersion, kcw.IconUrl, kcw.Name, kcw.About, kcw.StoreUrl, kcw.BundleId);
                    model.CheckDeviceInstalledAndUpdate();
                }
                finally
                {
                    ContentModel.OnCheckedDeviceInstalled -= counter;
                }
                // The event is raised once for each call to CheckDeviceInstalledAndUpdate.
                Assert.Equal(2, checkedTimes);
                Assert.Equal("2", model.GetOpportunityByUrl(ContentModel.AbctLink).LastOpenedVersion);
                // Raising the installed app's version to 3 between the two checks records one
                // update.
                Assert.Equal(1, model.GetOpportunityByUrl(ContentModel.KCWLink).NumUpdates);
                Assert.Equal("1", model.GetOpportunityByUrl(ContentModel.FirstWordsLink).LastOpenedVersion);
                Assert.True(model.GetOpportunityByUrl(Game.BandUrl).ShowNew);
                Assert.True(model.IsUrlOpened(ContentModel.AbctLink) && model.IsUrlOpened(ContentModel.KCWLink));
                // The first-words app is not installed, so its opened mark is dropped and its
                // last-opened version is "1".
                Assert.False(model.IsUrlOpened(ContentModel.FirstWordsLink));
                // One new item, two installed apps and one app that needs an update.
                Assert.Equal(new[] { 1, 2, 1 }, new[] { ContentModel.GetNewItemsNumber(), ContentModel.GetInstalledAppsNumber(), ContentModel.GetNeedUpdateAppsNumber() });
            }
        }
    }

    public class LocalizationRules
    {
        [Fact]
        public void DownloadedFileSavedLanguageAndFallbacks()
        {
            using (var game = new Game())
            {
                // An id longer than fifty characters must still be looked up whole.
                string longId = new string('x', 50) + " and more";
                File.WriteAllText(Path.Combine(game.Data, "localization.json"), Json.Serialize(new Dictionary<string, object>
                {
                    { "localization", new List<object>
                    {
                        new Dictionary<string, object> { { "id", "Hello" }, { "en_us", "Hi" }, { "fr", "Salut" } },
                        new Dictionary<string, object> { { "id", "Lines" }, { "en_uk", "a\\nb" } },
                        new Dictionary<string, object> { { "id", longId }, { "en_uk", "Long" } }
                    } }
                }));
                PlayerPrefs.SetInt("language", (int)LocalizationLanguage.English_UK);
                ((ILocalizationModel)new LocalizationModel()).Init();
                Assert.Equal(LocalizationLanguage.English_UK, LocalizationModel.CurrentLanguage);
                // With English_UK chosen, an entry that has no en_uk value returns its id. It does
                // not fall back to en_us.
                Assert.Equal("Hello", LocalizationModel.GetStringFor("Hello"));
                Assert.Equal("a\nb", LocalizationModel.GetStringFor("Lines"));
                Assert.Equal("Long", LocalizationModel.GetStringFor(longId));
                // An id that is not in the file is returned unchanged.
                Assert.Equal("Not there", LocalizationModel.GetStringFor("Not there"));
                LocalizationModel.SetCurrentLanguage(LocalizationLanguage.French);
                Assert.Equal("Salut", LocalizationModel.GetStringFor("Hello"));
            }
        }

        [Theory]
        [InlineData("en-GB", LocalizationLanguage.English_UK)]
        [InlineData("en-US", LocalizationLanguage.English_US)]
        [InlineData("es-ES", LocalizationLanguage.Spanish)]
        [InlineData("pt-BR", LocalizationLanguage.Portuguese)]
        [InlineData("fr-FR", LocalizationLanguage.French)]
        [InlineData("de-DE", LocalizationLanguage.German)]
        [InlineData("it-IT", LocalizationLanguage.Italian)]
        [InlineData("ja-JP", LocalizationLanguage.English_UK)]
        public void SystemLanguageChoosesTheFirstLanguage(string culture, LocalizationLanguage expected)
        {
            using (new Game(culture: culture))
            {
                ((ILocalizationModel)new LocalizationModel()).Init();
                Assert.Equal(expected, LocalizationModel.CurrentLanguage);
            }
        }
    }

    public class AdRules
    {
        [Fact]
        public void EverySecondSongOrLettersOpeningShowsOnce()
        {
            using (new Game())
            {
                IAdMobRulesModel model = new AdMobRulesModel();
                model.Init();
                model.IncrementOpenSong();
                // Counts opening of songs and letters. The second opening asks for an ad, and
                // marking the ad shown clears the request.
                Assert.False(AdMobRulesModel.IsAdMobNeedShown());
                model.IncrementOpenSong();
                Assert.True(AdMobRulesModel.IsAdMobNeedShown());
                AdMobRulesModel.MarkAdMobAsShown();
                Assert.False(AdMobRulesModel.IsAdMobNeedShown());
                model.IncrementOpenPiano();
                model.IncrementOpenPiano();
                Assert.True(AdMobRulesModel.IsAdMobNeedShown());
                AdMobRulesModel.MarkAdMobAsShown();

                // A reloaded model starts with no ad pending and again needs two openings before
                // asking for one.
                IAdMobRulesModel reloaded = new AdMobRulesModel();
                reloaded.Init();
                Assert.False(AdMobRulesModel.IsAdMobNeedShown());
                reloaded.IncrementOpenSong();
                Assert.False(AdMobRulesModel.IsAdMobNeedShown());
                reloaded.IncrementOpenSong();
                Assert.True(AdMobRulesModel.IsAdMobNeedShown());
            }
        }
    }

    public class ContentUpdateRules
    {
        [Fact]
        public void OfflineKeepsTheDownloadedContent()
        {
            using (var game = new Game(manifest: Game.Manifest(1, 1, 1, 1)).ToHome())
            {
                // Deleting the server folder makes it unreachable. The content that was already
                // downloaded must stay in use.
                Directory.Delete(game.Server, true);
                game.ToHome();
                Assert.Contains("content server not reachable", game.Output());
                Assert.Equal(1, ContentService.VideoProgress);
                Assert.Equal("One!", LocalizationModel.GetStringFor("ONE"));
                Assert.Contains(ContentModel.GetOffers(), o => o.Id == "9");
                Assert.Equal("1", PlayerPrefs.GetString(ContentModel.OpportunitiesVersionKey, null));
            }
        }

        [Fact]
        public void NothingIsDownloadedWhenNoPartIsNewer()
        {
            using (var game = new Game(manifest: Game.Manifest(0, 0, 0, 0)).ToHome())
            {
                // When no part of the content is newer, the data folder holds only the prefs file.
                Assert.Equal(new[] { "PlayerPrefs.json" }, Directory.GetFiles(game.Data, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
                Assert.Equal(6, ContentModel.GetOffers().Length);
                Assert.Equal(0, ContentService.VideoProgress);
            }
        }

        [Fact]
        public void MissingImagesLeaveTheirPartForTheNextUpdate()
        {
            using (var game = new Game(manifest: Game.Manifest(1, 1, 1, 0, "missing.png")).ToHome())
            {
                // An offer image that fails to download keeps its offer, with ImageLoaded 0, and
                // holds back the offers and opportunities versions. Localization still moves to
                // version 1.
                Assert.Contains(ContentModel.GetOffers(), o => o.Id == "9" && o.ImageLoaded == 0);
                Assert.Equal("0", PlayerPrefs.GetString(ContentModel.OffersVersionKey, null));
                Assert.Equal("0", PlayerPrefs.GetString(ContentModel.OpportunitiesVersionKey, null));
                Assert.Equal("1", PlayerPrefs.GetString(ContentModel.LocalizationVersionKey, null));
                // A manifest without the missing image lets the next visit to home download the
                // image and move the offers version to 1.
                File.WriteAllText(Path.Combine(game.Server, "manifest.json"), Game.Manifest(1, 1, 1, 0));
                game.ToHome();
                Assert.True(File.Exists(Path.Combine(game.Data, "Offers/9.png")));
                Assert.Equal("1", PlayerPrefs.GetString(ContentModel.OffersVersionKey, null));
            }
        }

        [Fact]
        public void DownloadedVideoPlaysAndIsMarkedPlayed()
        {
            using (var game = new Game(manifest: Game.Manifest(0, 0, 0, 1)))
            {
                // The French video version is set to "2" before starting, and after the visit to
                // home it reads "0".
                PlayerPrefs.SetString("video_version_FR", "2");
                game.ToHome();
                Assert.Equal("0", PlayerPrefs.GetString("video_version_FR", null));
                Assert.NotNull(Player.Find(Game.Home + "/Video/Sparks"));
                game.Output();
                // Tapping the video plays the downloaded file from the data folder, records the
                // played version, and removes the Sparks marker.
                Game.Tap(Game.Home + "/Video", 3);
                Assert.Contains("PlayFullScreenMovie: " + game.Data + "/video.mp4", game.Output());
                Assert.Equal("1", PlayerPrefs.GetString("video_played_version_ENG", null));
                Assert.Null(Player.Find(Game.Home + "/Video/Sparks"));
            }
        }
    }

    public class SettingsRules
    {
        [Fact]
        public void ScrollingSelectsAndSnapsToTheNearestFlag()
        {
            using (new Game().ToHome())
            {
                Game.OpenOffers();
                Game.Tap("Game/Offers(Clone)/Gear", 2);
                var scroll = Player.Find("Game/Settings(Clone)/Languages").GetComponent<UnityEngine.UI.ScrollRect>();
                // The target position is (2400 − 960) / (4440 − 1920) = 1440 / 2520, about 0.5714.
                float italian = (2400 - 960) / (4440f - 1920);
                scroll.velocity = new Vector2(1000, 0);
                // The scroller starts 0.04 past that point and still moving. After two steps the
                // nearest flag, Italian, must be selected.
                scroll.horizontalNormalizedPosition = italian + 0.04f;
                Player.Step(2);
                Assert.Equal("Italian", Game.Text("Game/Settings(Clone)/Language"));
                scroll.velocity = Vector2.zero;
                Player.Wait(1);
                // Once the scroller stops, it snaps back to the target within four digits.
                Assert.Equal(italian, scroll.horizontalNormalizedPosition, 4);
            }
        }
    }
}

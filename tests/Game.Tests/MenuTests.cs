// The start, the map, its modals and the scene changes, as the start builds them.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game's start, map scene, menu modals and scene changes through the Play and Host
/// helpers, then checks player state, UI labels, PlayerPrefs, notifications and analytics logs.
/// Most tests begin from Map(), which launches the game and advances to the map scene, or from
/// Play.Launch() when they inspect state before the map. Modals are opened by clicking their map
/// buttons and located by the names of their clones. Closing animations get a fixed number of
/// frames before the test checks that a panel is gone. Many tests end by asserting that Host
/// recorded no exceptions during the whole run.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Launches, advances to the map scene and runs one extra frame so the map's first update has
    /// happened before any assertion; returns the manager so tests can reach PlayerInformation.
    /// </summary>
    static Manager Map()
    {
        var manager = Play.Launch();
        Play.Reach(SceneNames.MapScene);
        Host.RunFrames(1);
        return manager;
    }

    /// <summary>
    /// Several labels can share a name while a modal sits over the scene, so this takes the last
    /// match; it throws if no label has that name.
    /// </summary>
    static string Text(string label) => UnityEngine.Object.FindObjectsOfType<UILabel>().Last(l => l.name == label).text;

    /// <summary>Opens a menu modal with its map button (pnl_Social with btn_Social).</summary>
    static GameObject Open(string modal)
    {
        // Strips the four-character "pnl_" prefix to get the button name, so "pnl_Language" clicks
        // "btn_Language"; modal names must carry that prefix.
        Play.Click("btn_" + modal.Substring(4));
        return GameObject.Find("UI Root").transform.FindChild(modal).gameObject;
    }

    [Fact]
    public void Start_FreshProgressInTheSystemLanguageThenSavedProgressIsRestored()
    {
        // The UI culture is process-wide, so it is saved here and restored in the finally block;
        // otherwise the Spanish culture would leak into later tests.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
            var player = Play.Launch().PlayerInformation;
            Host.RunFrames(1);
            // A fresh profile starts with 30 shoes and a full 20/20 energy bar, with only stage 1
            // unlocked.
            Assert.Equal((30, 20, 20), (player.Shoes, player.CurrentEnergy, player.MaxEnergy));
            Assert.Equal(StageStatus.unlocked, player.StageData.First(s => s.ID == 1).Status);
            Assert.Equal(StageStatus.locked, player.StageData.First(s => s.ID == 2).Status);
            Assert.Equal(Enumerable.Range(1, Controller.MAX_STAGE), player.StageData.Select(s => s.ID));
            Assert.Equal("Spanish", Localization.language);
            // With no stored language, the system culture es-ES selects Spanish and that choice is
            // written to DefaultLanguage.
            Assert.Equal("Spanish", PlayerPrefs.GetString("DefaultLanguage"));

            player.Shoes = 77;
            // Marking stage 1 owned is expected to unlock stage 2 on reload, which the loop checks
            // for the saved data.
            player.StageData.First(s => s.ID == 1).Status = StageStatus.owned;
            DataController.Serialize();
            string saved = PlayerPrefs.GetString("PlayerData");
            // The same reload runs twice: once with the real saved JSON, and once with unparsable
            // data that must fall back to fresh defaults (30 shoes, stage 2 locked) without
            // failing the start.
            foreach (var data in new[] { saved, "{broken" })
            {
                Play.Fresh();
                PlayerPrefs.SetString("PlayerData", data);
                // A stored language must win over the Spanish system culture, so DefaultLanguage
                // stays Portuguese after each reload.
                PlayerPrefs.SetString("DefaultLanguage", "Portuguese");
                Host.LoadScene(Scenes.First);
                player = Manager.Instance.PlayerInformation;
                Assert.Equal(data == saved ? 77 : 30, player.Shoes);
                Assert.Equal(data == saved ? StageStatus.unlocked : StageStatus.locked, player.StageData.First(s => s.ID == 2).Status);
                Assert.Equal(Enumerable.Range(1, Controller.MAX_STAGE), player.StageData.Select(s => s.ID));
                Assert.Equal("Portuguese", PlayerPrefs.GetString("DefaultLanguage"));
            }
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void Energy_RefillsOverTimeIsDebitedOnPlayAndSetsTheNotificationDelay()
    {
        var player = Play.Launch().PlayerInformation;
        player.CurrentEnergy = 6;
        // The last refill time is 25 minutes in the past, so entering the map adds two units (6 to
        // 8), and the countdown label reads about ten minutes.
        PlayerPrefs.SetString("LastEnergy", DateTime.Now.AddMinutes(-25).ToString());
        Play.Reach(SceneNames.MapScene);
        Host.RunFrames(1);
        Assert.Equal(8, player.CurrentEnergy);
        Assert.Equal("8/20", Text("lbl_Energy"));
        Assert.Matches("^(09:5[0-9]|10:00)$", Text("lbl_EnergyTime"));
        // Playing a stage costs 5 energy: 8 becomes 3.
        Play.Tap(1);
        Play.Click("btn_Play");
        Assert.Equal(3, player.CurrentEnergy);
        // Losing focus schedules notification 1 for the time a full refill takes. The expected
        // delays here and in the notifications test match ten minutes per missing unit: (20 − 3) ×
        // 10 = 170.
        Host.Focus(false);
        var energy = ELANNotification.Sent.Last(n => n.ID == 1);
        Assert.Equal((EnumTimeType.TIME_MINUTES, 170L), (energy.delayTypeTime, energy.delay));
    }

    [Fact]
    public void Map_StagesShowTheirStatusAndOnlyAnUnlockedOneOpensThePreGame()
    {
        var stages = Play.Launch().PlayerInformation.StageData;
        // Stage 1 owned, stage 2 unlocked, stage 3 left locked, so each status appears once in ID
        // order.
        stages.First(s => s.ID == 1).Status = StageStatus.owned;
        stages.First(s => s.ID == 2).Status = StageStatus.unlocked;
        Play.Reach(SceneNames.MapScene);
        Host.RunFrames(1);
        var buttons = UnityEngine.Object.FindObjectsOfType<StageID>().OrderBy(s => s.ID).ToArray();
        Assert.Equal(new[] { "stage_owned", "stage_unlocked", "stage_locked" }, buttons.Select(s => s.GetComponent<SpriteRenderer>().sprite.name));
        // Only the unlocked stage has its particle object active.
        Assert.Equal(new[] { false, true, false }, buttons.Select(s => s.particles.activeSelf));

        // Tapping the locked stage opens nothing; tapping the unlocked one opens the pregame modal
        // and sets both the manager's current level and Controller.CURRENT_LEVEL to 2.
        Play.Tap(3);
        Assert.Null(GameObject.Find("pnlModalPregame(Clone)"));
        Play.Tap(2);
        Assert.NotNull(GameObject.Find("pnlModalPregame(Clone)"));
        Assert.Equal((2, 2), (Manager.Instance.CurrentLevel.ID, Controller.CURRENT_LEVEL));
        // A tap on another stage while the pregame modal is open must not replace it: the level
        // stays 2 and only one PreGameScene exists.
        Play.Tap(1);
        Host.RunFrames(1);
        Assert.Equal(2, Manager.Instance.CurrentLevel.ID);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PreGameScene>());
        Assert.Equal(("Level 2", "20"), (Text("lbl_Title"), Text("lbl_Moves")));
    }

    [Fact]
    public void PreGame_TutorialTeamCancelNoEnergyThenPlayLoadsTheIntro()
    {
        var player = Map().PlayerInformation;
        Play.Tap(1);
        // A first visit shows two team-choice tutorials, and they are closed in this order before
        // the pregame is inspected.
        Play.CloseTutorial("TUTORIAL_CHOOSE_TEAM_P1");
        Play.CloseTutorial("TUTORIAL_CHOOSE_TEAM_P2");
        var pregame = Play.Find<PreGameScene>();
        // On the team tab only the second talrodor entry is without its shadow, while every
        // meninas entry has one shown.
        Assert.Equal(new[] { false, true, false }, pregame.talrodor.Select(s => s.transform.FindChild("spt_Shawdown").gameObject.activeSelf));
        Assert.All(pregame.meninas, s => Assert.True(s.transform.FindChild("spt_Shawdown").gameObject.activeSelf));
        GameObject Part(string name) => pregame.transform.FindChild(name).gameObject;
        var ranking = Part("Ranking");
        Assert.Equal((true, false), (Part("Team").activeSelf, ranking.activeSelf));
        Assert.True(ranking.transform.FindChild("lbl_Offline").gameObject.activeSelf);
        Assert.Equal("Connect", Text("lbl_Facebook"));
        Play.Click("tab_Ranking");
        Assert.Equal((false, true), (Part("Team").activeSelf, ranking.activeSelf));
        // Offline, the ranking tab shows three friend scores of "0" and an offline label; logging
        // in through the pregame button hides that label and turns the button into the invite
        // text.
        Assert.Equal(new[] { "0", "0", "0" }, Enumerable.Range(1, 3).Select(i => Text("lbl_FriendScore" + i)));
        FB.TestUser = new FB.User { Id = Guid.NewGuid().ToString("N"), Name = "Ana" };
        Play.Click("btn_PreGameFacebook");
        Assert.Equal(Localization.Get("InviteFriends"), Text("lbl_Facebook"));
        Assert.False(ranking.transform.FindChild("lbl_Offline").gameObject.activeSelf);
        Assert.Equal("0", Text("lbl_PlayerScore"));

        Play.Click("btn_Cancel");
        // Fifteen frames let the cancel animation finish before checking that the modal is
        // destroyed and the map's pregameOpen flag is cleared.
        Host.RunFrames(15);
        Assert.Null(GameObject.Find("pnlModalPregame(Clone)"));
        Assert.False(Play.Find<MapController>().pregameOpen);

        Play.Tap(1);
        var panel = GameObject.Find("pnlModalPregame(Clone)").GetComponent<UIPanel>();
        // Three energy is below the 5-unit cost, so Play opens the energy modal and debits
        // nothing.
        player.CurrentEnergy = 3;
        Play.Click("btn_Play");
        Assert.NotNull(GameObject.Find("pnl_ModalEnergia(Clone)"));
        Assert.Equal(3, player.CurrentEnergy);
        // While the energy modal is up, the pregame panel fades to alpha 0 over these frames;
        // closing the energy modal brings the pregame back to full alpha.
        Host.RunFrames(40);
        Assert.Equal(0f, panel.alpha);
        Play.Click("btn_CloseEnergy");
        Host.RunFrames(40);
        Assert.Null(GameObject.Find("pnl_ModalEnergia(Clone)"));
        Assert.True(GameObject.Find("pnlModalPregame(Clone)").activeSelf);
        Assert.Equal(1f, panel.alpha);

        player.CurrentEnergy = 20;
        Play.Click("btn_Play");
        // With enough energy, Play debits 5 (20 to 15) and leads to the intro, after which
        // SHOW_INTRO is cleared.
        Assert.Equal(15, player.CurrentEnergy);
        Play.Reach(SceneNames.Introdution);
        Assert.False(Controller.SHOW_INTRO);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EnergyStore_RefillRaiseMaxOrOpenTheCrystalStoreAndClose()
    {
        var player = Map().PlayerInformation;
        player.CurrentEnergy = 3;
        Play.Click("btn_Energy");
        Assert.Equal("3/20", Text("lbl_EnergyStatus"));
        // A refill costs 10 shoes: energy goes 3 to 20 and shoes 30 to 20, and both labels update.
        Play.Click("btn_BuyEnergy");
        Assert.Equal((20, 20), (player.CurrentEnergy, player.Shoes));
        Assert.Equal(("20/20", "20"), (Text("lbl_EnergyStatus"), Text("lbl_Crystal")));

        // Raising the maximum costs more than the 20 shoes held, so nothing changes and the
        // crystal store opens instead.
        Play.Click("btn_UpgradeEnergy");
        Assert.Equal((20, 20), (player.MaxEnergy, player.Shoes));
        Assert.NotNull(GameObject.Find("pnl_ModalLojaDiamente(Clone)"));
        Play.Click("btn_CloseStore");
        Host.RunFrames(40);
        Assert.Null(GameObject.Find("pnl_ModalLojaDiamente(Clone)"));

        player.Shoes = 60;
        // With 60 shoes the upgrade succeeds: the maximum goes from 20 to 25 for 50 shoes, and
        // current energy stays at 20.
        Play.Click("btn_UpgradeEnergy");
        Assert.Equal((25, 10), (player.MaxEnergy, player.Shoes));
        Assert.Equal("20/25", Text("lbl_EnergyStatus"));
        player.Shoes = 5;
        // Five shoes cannot pay for a refill, so energy and shoes stay as they are and the crystal
        // store opens again.
        Play.Click("btn_BuyEnergy");
        Assert.Equal((20, 5), (player.CurrentEnergy, player.Shoes));
        Assert.NotNull(GameObject.Find("pnl_ModalLojaDiamente(Clone)"));

        // Each back-key press closes only the topmost modal: first the crystal store, then the
        // energy modal, after which the HUD no longer reports the energy panel as open.
        Play.Key(KeyCode.Escape);
        Host.RunFrames(40);
        Assert.Null(GameObject.Find("pnl_ModalLojaDiamente(Clone)"));
        Assert.NotNull(GameObject.Find("pnl_ModalEnergia(Clone)"));
        Play.Key(KeyCode.Escape);
        Host.RunFrames(40);
        Assert.Null(GameObject.Find("pnl_ModalEnergia(Clone)"));
        Assert.False(Play.Find<HudController>().IsEnergyOpen);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CloudSave_SavesAndRestoresProgressThroughTheSocialModal()
    {
        FB.User user = new FB.User { Id = Guid.NewGuid().ToString("N"), Name = "Ana" };
        var player = Map().PlayerInformation;
        FB.TestUser = user;
        var social = Open("pnl_Social").GetComponent<SocialController>();
        // Saving is disabled until the player logs in.
        Assert.False(social.saveGame.isEnabled);
        Play.Click("btn_Facebook");
        Play.Click("btn_SaveGame");
        Play.CloseTutorial("TUTORIAL_SAVE_COMPLETED");
        Assert.False(social.loading.activeSelf);

        // Shoes are changed after the save, so a restore is shown to bring back the saved 30.
        player.Shoes = 1;
        Play.Click("btn_RestoreGame");
        // Restoring reloads through the loading scene to the map; the check then reads
        // Manager.Instance rather than the player reference taken earlier.
        Play.Reach(SceneNames.LoadingScene);
        Play.Reach(SceneNames.MapScene);
        Assert.Equal(30, Manager.Instance.PlayerInformation.Shoes);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Facebook_LoginFailsSignedOutThenLogsInInvitesOncePerDayAndLogsOut()
    {
        var player = Map().PlayerInformation;
        var social = Open("pnl_Social").GetComponent<SocialController>();
        // With no test user set, the login attempt fails and the button stays on "Connect".
        Play.Click("btn_Facebook");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("Connect", social.connectLabel.text);

        FB.TestUser = new FB.User { Id = Guid.NewGuid().ToString("N"), Name = "Ana" };
        Play.Click("btn_Facebook");
        Assert.True(FB.IsLoggedIn && Controller.IsFacebookLogin && FaceBookController.instance.PlayFabLogged);
        Assert.Equal("Logout", social.connectLabel.text);
        Assert.True(social.saveGame.isEnabled && social.restoreGame.isEnabled);

        FB.TestInvitees = new[] { "f1", "f2", "f3" };
        // Inviting three friends grants 15 DNA, 5 per friend. A second invite on the same day adds
        // nothing and does not open another invite modal.
        Play.Click("btn_Invite");
        Assert.Equal(15, player.Dna1);
        Assert.Equal("You invited 3 friends and won 15 DNA!", Text("lbl_Text"));
        Play.Click("btn_Invite");
        Assert.Equal(15, player.Dna1);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<InviteModalBehaviour>());

        // Clicking the button again while logged in logs out, which also disables save and
        // restore.
        Play.Click("btn_Facebook");
        Assert.False(FB.IsLoggedIn || Controller.IsFacebookLogin);
        Assert.Equal("Connect", social.connectLabel.text);
        Assert.False(social.saveGame.isEnabled || social.restoreGame.isEnabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Notifications_ResetAtStartAndScheduledInTheBackground()
    {
        var player = Play.Launch().PlayerInformation;
        // Launch resets all five notifications, sending each with TIME_IGNORE.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ELANNotification.Sent.Select(n => n.ID));
        Assert.All(ELANNotification.Sent, n => Assert.Equal(EnumTimeType.TIME_IGNORE, n.delayTypeTime));
        Host.RunFrames(1);

        ELANNotification.Sent.Clear();
        // Going to the background schedules notifications 2 to 5 in hours; notification 1 is
        // absent because energy is full.
        Host.Focus(false);
        Assert.Equal("2:4 3:48 4:168 5:360", string.Join(" ", ELANNotification.Sent.Select(n => n.ID + ":" + n.delay)));
        Assert.All(ELANNotification.Sent, n => Assert.Equal(EnumTimeType.TIME_HOURS, n.delayTypeTime));

        ELANNotification.Sent.Clear();
        // Regaining focus sends all five again with TIME_IGNORE.
        Host.Focus(true);
        Assert.Equal(5, ELANNotification.Sent.Count(n => n.delayTypeTime == EnumTimeType.TIME_IGNORE));
        // With 12 of 20 energy, notification 1 is scheduled first, at (20 − 12) × 10 = 80 minutes.
        player.CurrentEnergy = 12;
        ELANNotification.Sent.Clear();
        Host.Focus(false);
        var energy = ELANNotification.Sent.First();
        Assert.Equal((1, EnumTimeType.TIME_MINUTES, 80L), (energy.ID, energy.delayTypeTime, energy.delay));
    }

    [Fact]
    public void Language_ChangesTheTextsAndHighlightsItsButton()
    {
        Map();
        var modal = Open("pnl_Language");
        var buttons = modal.GetComponent<LanguageButtonActive>().languageButtons;
        var active = new Color(0.29f, 0.9f, 0.34f, 1f);
        // The active language's button carries the highlight color and the others stay white;
        // after the click the highlight moves to the first button.
        Assert.Equal(new[] { Color.white, active, Color.white }, buttons.Select(b => b.defaultColor));
        Play.Click("btn_Portuguese");
        Assert.Equal(new[] { active, Color.white, Color.white }, buttons.Select(b => b.defaultColor));
        Assert.Equal("Portuguese", Localization.language);
        // Energy is full after launch, so the energy-time label shows its full-energy text, now in
        // Portuguese.
        Assert.Equal("Energia cheia", Text("lbl_EnergyTime"));
        Play.Click("btn_CloseLanguage");
        Host.RunFrames(15);
        Assert.False(modal.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Rating_PromptAfterTenWinsLaterWaitsTenMoreYesNeverAgain()
    {
        Play.Fresh();
        // Starting from 9, one win brings the counter to 10, which is expected to trigger the
        // rating prompt on returning to the map.
        PlayerPrefs.SetInt("CountVictory", 9);
        // The objective is reduced to 3 so that the single three-tile drag wins the level.
        Play.Level(1, l => l.Objectives[0].neededProgress = 3, fresh: false);
        Play.Drag((3, 2), (3, 1), (3, 0));
        Play.Reach(SceneNames.GameOverScene);
        Host.RunFrames(1);
        Play.CloseTutorial("TUTORIAL_GAME_OVER");
        Play.Click("btn_Ok");
        Play.Reach(SceneNames.MapScene);
        Host.RunFrames(1);
        Assert.Equal(10, PlayerPrefs.GetInt("CountVictory"));
        Assert.NotNull(Play.Find<ModalRatingBehaviour>());

        // "Later" closes the prompt and resets the counter to 0, so the next map visit shows
        // nothing.
        Play.Click("btn_RateLater");
        Host.RunFrames(15);
        Assert.Null(Play.Find<ModalRatingBehaviour>());
        Assert.Equal(0, PlayerPrefs.GetInt("CountVictory"));
        void ReturnToMap()
        {
            Host.LoadScene(SceneNames.MapScene);
            Host.RunFrames(2);
        }
        ReturnToMap();
        Assert.Null(Play.Find<ModalRatingBehaviour>());

        // Ten more wins bring the prompt back; "Yes" opens the store page, and later map visits no
        // longer show the prompt.
        for (int i = 0; i < 10; i++)
            RatingController.Instance.IncrementVictory();
        ReturnToMap();
        Play.Click("btn_RateYes");
        Assert.StartsWith("market://details?id=", Host.OpenedUrl);
        ReturnToMap();
        Assert.Null(Play.Find<ModalRatingBehaviour>());
        Assert.Empty(Host.Exceptions);

        // After a fresh profile, a win increments a stored count of 4 to 5.
        Play.Fresh();
        PlayerPrefs.SetInt("CountVictory", 4);
        RatingController.Instance.IncrementVictory();
        Assert.Equal(5, PlayerPrefs.GetInt("CountVictory"));
    }

    [Fact]
    public void Support_ShowsTheVersionAndClosesByButtonOrBackKey()
    {
        Map();
        var modal = Open("pnl_Support");
        Assert.False(string.IsNullOrEmpty(Manager.Instance.version));
        Assert.Equal(Manager.Instance.version, Text("lbl_Version"));
        // The support modal closes both by the back key and by its close button, each followed by
        // fifteen frames of closing animation.
        Play.Key(KeyCode.Escape);
        Host.RunFrames(15);
        Assert.False(modal.activeSelf);
        Open("pnl_Support");
        Play.Click("btn_CloseSupport");
        Host.RunFrames(15);
        Assert.False(modal.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Loading_DotsAndATipWhileTheIntroGoesToTheMap()
    {
        Play.Launch();
        Play.Reach(SceneNames.LoadingScene);
        Host.RunFrames(1);
        // On its first frame the loading scene shows one dot and a tip taken from the localized
        // LoadingTip1 to LoadingTipN set.
        Assert.Equal(".", Text("lbl_Load"));
        Assert.Contains(Text("lbl_Tip"), Enumerable.Range(1, Controller.LOADING_TIPS).Select(i => Localization.Get("LoadingTip" + i)));
        Play.Reach(SceneNames.MapScene);
        Assert.Contains("Screen|MapScene", GoogleAnalyticsV3.Logged);
    }

    [Fact]
    public void IntroCartoon_ShowsTheLevelsTextsAndSkipGoesToTheGame()
    {
        Play.Launch();
        Host.RunFrames(1);
        // The level is set by hand because the intro shows texts for the current level, here the
        // three level 1 cartoon panels.
        Manager.Instance.CurrentLevel = LevelInformation.Load(1);
        Host.LoadScene(SceneNames.Introdution);
        Host.RunFrames(1);
        Assert.Equal(Enumerable.Range(1, 3).Select(i => Localization.Get("intro_cartoon_0" + i + "_1")),
            UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "lbl_Text").Select(l => l.text));
        Assert.Contains("Event|Introduction|Level1|Start|1", GoogleAnalyticsV3.Logged);
        Play.Click("btn_Skip");
        Assert.Contains("Event|Introduction|Level1|Skip|1", GoogleAnalyticsV3.Logged);
        Play.Reach(SceneNames.GameScene);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GooglePlay_SignedOutFailsSignedInOpensTheModal()
    {
        Map();
        var modal = Play.Find<ConnectGooglePlay>().googlePlayModal.gameObject;
        // With no signed-in social user, the connection fails, the modal stays hidden and the
        // failure is logged; once a user is set, the modal opens with its tweener running.
        Play.Click("btn_GooglePlay");
        Assert.False(modal.activeSelf);
        Assert.Contains("Social|Google Play|Connect|Failed", GoogleAnalyticsV3.Logged);
        Host.SocialUser = "player";
        Play.Click("btn_GooglePlay");
        Assert.True(modal.activeSelf);
        Assert.Contains("Social|Google Play|Connect|Success", GoogleAnalyticsV3.Logged);
        Assert.True(modal.GetComponent<ModalGooglePlay>().tweener.enabled);
        Play.Click("btn_CloseGooglePlay");
        Assert.False(modal.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}

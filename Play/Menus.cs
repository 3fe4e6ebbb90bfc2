// The MainMenu scene and the 13 menu prefabs UIManager opens, in GjGuiStateType order, each with the
// screen script and the children and widgets its fields name.
using UnityEngine;

public static partial class Scenes
{
    static void BuildMainMenu()
    {
        GameObject save;
        GameObject ui;
        GameObject facebook;
        GameObject store;
        using (Engine.Assets())
        {
            save = Obj("SaveLoader");
            save.AddComponent<GjSaveLoader>();
            ui = Obj("UI Root");
            ui.AddComponent<UIManager>().m_menuPrefabs = s_menuPrefabs;
            Set(ui.AddComponent<GjResumePrompter>(), "m_countdowner", Countdown(ui));
            facebook = Obj("FacebookLoader");
            facebook.AddComponent<FacebookLoader>();
            store = Obj("IAPManager");
            store.AddComponent<GjIAPManager>();
        }
        Engine.Load(save, ui, facebook, store);
    }

    static GameObject Closer(GameObject menu)
    {
        Button(menu, "Button_Close", "CLOSE").AddComponent<GjPopupCloser>();
        return menu;
    }

    static GameObject[] BuildMenus()
    {
        return new[]
        {
            MainMenu(), PauseMenu(), LevelResults(), Ingame(), DeathResults(), SaveMe(), Leaderboard(), DebugMenu(),
            Closer(Popup("Menu_Credits", "Label_Credits", "A GAME BY THE RUNNER TEAM")),
            Feedback(), Login(), Shop(),
            Closer(Popup("Menu_Reminder", "Label_Reminder", "GET A HEAD START NEXT RUN!"))
        };
    }

    static GameObject Popup(string name, string label, string text, GameObject parent = null)
    {
        GameObject menu = Obj(name, parent);
        Label(menu, label, text);
        return menu;
    }

    static GameObject MainMenu()
    {
        GameObject menu = Obj("Menu_MainMenu");
        GUIScreenMainMenu screen = menu.AddComponent<GUIScreenMainMenu>();
        Label(menu, "Label_TapToRun", "TAP TO RUN");
        UILabel pills = Label(menu, "Label_Pills");
        Tween(pills.gameObject, 1.2f);
        Set(screen, "mSoftCurrencyCounter", pills.gameObject.AddComponent<GjSoftCurrencyCounter>());
        Label(menu, "Label_HighScore").gameObject.AddComponent<GjHighScoreLabeller>();
        Set(screen, "mButtonHeadStartGO", Button(menu, "Button_HeadStart", "BUY HEAD START"));
        Set(screen, "mGotHeadStartSpriteAnim", Popup("Sprite_GotHeadStart", "Label_GotHeadStart", "HEAD START READY", menu));
        Set(screen, "mButtonShop", Button(menu, "Button_Shop", "SHOP").GetComponent<UIButton>());
        GameObject facebookButton = Button(menu, "Button_Facebook", "FACEBOOK");
        facebookButton.AddComponent<FacebookLoginer>();
        Set(Button(menu, "Button_Debug", "DEBUG").AddComponent<GjStateChanger>(), "m_stateType", GjGuiStateType.debug_menu);
        Set(Button(menu, "Button_Feedback", "FEEDBACK").AddComponent<GjStateChanger>(), "m_stateType", GjGuiStateType.feedback_popup);
        Button(menu, "Button_Credits", "CREDITS");
        GameObject volume = Obj("Toggle_Volume", menu);
        UIToggle toggle = volume.AddComponent<UIToggle>();
        toggle.activeSprite = Obj("Sprite_VolumeOn", volume).AddComponent<UISprite>();
        toggle.value = true;
        toggle.onChange.Add(volume.AddComponent<GjVolumeToggler>().OnValueChange);
        return menu;
    }

    static GameObject PauseMenu()
    {
        GameObject menu = Popup("Menu_Pause", "Label_Paused", "PAUSED");
        menu.AddComponent<GUIScreenPauseMenu>();
        menu.AddComponent<GUIScreenPause>().m_distanceLabel = Label(menu, "Label_Distance");
        return menu;
    }

    static GameObject LevelResults()
    {
        GameObject menu = Popup("Menu_LevelResults", "Label_LevelComplete", "LEVEL COMPLETE");
        menu.AddComponent<GUIScreenResults>();
        Label(menu, "Label_Score").gameObject.AddComponent<GjScoreLabeller>();
        return menu;
    }

    static GameObject Ingame()
    {
        GameObject menu = Obj("Menu_Ingame");
        GUIScreenIngame screen = menu.AddComponent<GUIScreenIngame>();
        screen.sectionCompleteAnim = Anim(Obj("Anim_SectionComplete", menu), "SectionComplete", 1f);
        screen.jumpButtonTutorial = Popup("Tutorial_JumpButton", "Label_JumpHere", "TAP HERE TO JUMP", menu);
        screen.duckButtonTutorial = Popup("Tutorial_DuckButton", "Label_DuckHere", "TAP HERE TO DUCK", menu);
        screen.pauseButton = Button(menu, "Button_Pause", null);
        Button(menu, "Button_Jump", null).AddComponent<InputAction>().actionType = InputAction.ActionType.Jump;
        Button(menu, "Button_Duck", null).AddComponent<InputAction>().actionType = InputAction.ActionType.Duck;
        UILabel score = Label(menu, "Label_Score");
        Tween(score.gameObject, 1.3f);
        score.gameObject.AddComponent<GjScoreLabeller>();
        Label(menu, "Label_Pills").gameObject.AddComponent<GjCoinsLabeller>();
        GameObject bar = Obj("Bar_Aberration", menu);
        bar.AddComponent<UIProgressBar>();
        Tween(bar, 1.2f);
        Set(bar.AddComponent<GjAberrationBonusFiller>(), "m_fillBarFX", Particles(bar, "FillFX"));
        return menu;
    }

    static GameObject FriendTab(GameObject parent, string name)
    {
        GameObject tab = Obj(name, parent);
        GjFriendConfigurer friend = tab.AddComponent<GjFriendConfigurer>();
        Set(friend, "m_friendNameLabel", Label(tab, "Label_Name"));
        Set(friend, "m_friendScoreLabel", Label(tab, "Label_Score"));
        Set(friend, "m_friendProfileTex", Obj("Picture", tab).AddComponent<UITexture>());
        Set(friend, "m_rankLabel", Label(tab, "Label_Rank"));
        Set(friend, "m_rankUpSprite", Obj("Sprite_RankUp", tab).AddComponent<UISprite>());
        Set(friend, "m_rankDownSprite", Obj("Sprite_RankDown", tab).AddComponent<UISprite>());
        return tab;
    }

    static GameObject DeathResults()
    {
        GameObject menu = Popup("Menu_DeathResults", "Label_GameOver", "GAME OVER");
        menu.AddComponent<AudioSource>();
        GUIScreenDeathResults screen = menu.AddComponent<GUIScreenDeathResults>();
        Set(screen, "m_friendTab", FriendTab(menu, "Tab_Friend").GetComponent<GjFriendConfigurer>());
        GameObject notLoggedIn = Popup("Tab_NotLoggedIn", "Label_LogIn", "LOG IN TO COMPARE WITH FRIENDS", menu);
        Button(notLoggedIn, "Button_Facebook", "FACEBOOK").AddComponent<FacebookLoginButton>();
        Set(screen, "m_notLoggedInTab", notLoggedIn);
        GameObject update = Button(menu, "Tab_UpdateFriendScores", "UPDATE FRIEND SCORES");
        update.AddComponent<FacebookLoginButton>();
        Set(screen, "m_updateFriendScoresTab", update);

        GameObject badge = Obj("Badge_HighScore", menu);
        GjHighScoreBadge highScoreBadge = badge.AddComponent<GjHighScoreBadge>();
        GameObject post = Button(badge, "Button_PostScore", "POST SCORE");
        FacebookScorePostButton postButton = post.AddComponent<FacebookScorePostButton>();
        Set(postButton, "m_collider", post.GetComponent<BoxCollider>());
        Set(postButton, "m_parentScale", Tween(badge, 1.1f));
        Set(postButton, "m_swirlySprite", Obj("Sprite_Swirly", post).AddComponent<UISprite>());
        Set(highScoreBadge, "m_facebookPostBtn", post);
        Set(highScoreBadge, "m_highScoreLabel", Label(badge, "Label_NewHighScore", "NEW HIGH SCORE!").gameObject);

        GjResultsQuipLabeller.Quip[] quips =
        {
            new GjResultsQuipLabeller.Quip { scoreThreshold = 0, quip = "KEEP RUNNING!" },
            new GjResultsQuipLabeller.Quip { scoreThreshold = 5, quip = "NOT BAD!" },
            new GjResultsQuipLabeller.Quip { scoreThreshold = 20, quip = "GREAT RUN!" },
            new GjResultsQuipLabeller.Quip { scoreThreshold = 50, quip = "LEGENDARY!" }
        };
        Set(Label(menu, "Label_Quip").gameObject.AddComponent<GjResultsQuipLabeller>(), "m_quips", quips);
        Label(menu, "Label_Score").gameObject.AddComponent<GjScoreLabeller>();
        Label(menu, "Label_HighScore").gameObject.AddComponent<GjHighScoreLabeller>();
        GameObject fader = Obj("ScreenFader", menu);
        Tween(fader);
        fader.AddComponent<GjScreenInFader>();
        Button(menu, "Button_Retry", "RETRY");
        Button(menu, "Button_Quit", "QUIT");
        return menu;
    }

    static GameObject SaveMe()
    {
        GameObject menu = Popup("Menu_SaveMe", "Label_SaveMe", "SAVE ME?");
        GUIScreenSaveMe screen = menu.AddComponent<GUIScreenSaveMe>();
        GameObject pills = Button(menu, "Button_ContinuePills", "CONTINUE FOR PILLS");
        Label(pills, "Label_Cost").gameObject.AddComponent<GjSaveMeCostLabeller>();
        Set(screen, "m_continueWithCoinsObj", pills);
        Set(screen, "m_retryObj", Button(menu, "Button_Retry", "FREE RETRY"));
        Set(screen, "m_continueWithAdsObj", Button(menu, "Button_ContinueAd", "WATCH AN AD"));
        Set(screen, "m_continueWithAdsObj_disabled", Button(menu, "Button_ContinueAdDisabled", "NO AD READY"));
        Button(menu, "Button_Quit", "QUIT");
        GameObject life = Obj("Life");
        life.AddComponent<UISprite>();
        Set(Obj("Lives", menu).AddComponent<GjLivesCounter>(), "m_healthSymbolPrefab", life);
        return menu;
    }

    static GameObject Leaderboard()
    {
        GameObject menu = Popup("Menu_Leaderboard", "Label_Leaderboard", "FRIENDS");
        menu.AddComponent<GUIScreenLeaderboardPopup>();
        GameObject grid = Obj("Grid", menu);
        grid.AddComponent<UIGrid>();
        Set(grid.AddComponent<FriendPopulator>(), "m_friendTabPrefab", FriendTab(null, "FriendTab"));
        Set(Button(menu, "Button_Close", "CLOSE").AddComponent<GjStateChanger>(), "m_stateType", GjGuiStateType.main_menu);
        return menu;
    }

    static GameObject DebugMenu()
    {
        GameObject menu = Popup("Menu_Debug", "Label_Debug", "DEBUG");
        GUIScreenDebug screen = menu.AddComponent<GUIScreenDebug>();
        screen.DBGConsoleGO = Obj("Console", menu);
        screen.DBGConsoleLabel = Label(screen.DBGConsoleGO, "Label_Console");
        return Closer(menu);
    }

    static GameObject Feedback()
    {
        GameObject menu = Popup("Menu_Feedback", "Label_Feedback", "TELL US WHAT YOU THINK");
        Button(menu, "Button_Feedback", "OPEN SURVEY").AddComponent<GjFeedbackButton>();
        return Closer(menu);
    }

    static GameObject Login()
    {
        GameObject menu = Popup("Menu_Login", "Label_Login", "LOG IN TO SEE YOUR FRIENDS");
        Button(menu, "Button_Login", "LOG IN").AddComponent<FacebookLoginButton>();
        return Closer(menu);
    }

    static GameObject Shop()
    {
        GameObject menu = Obj("Menu_Shop");
        GUIScreenShopPopup screen = menu.AddComponent<GUIScreenShopPopup>();
        screen.productNameLabel = Label(menu, "Label_ProductName");
        screen.productPriceLabel = Label(menu, "Label_ProductDescription");
        Button(menu, "Button_Buy", "BUY");
        return Closer(menu);
    }
}

/*
 * Builds the window prefabs that the boot scene hands to WindowPrefabs as sharedWindowPrefabs,
 * each paired with the WindowType it serves. Every window starts from Root, which makes a prefab
 * object, adds the requested components and then the window class. Child controls are made under
 * it, and their references are passed to the window under field names through Set or Add. Clicks
 * reach handlers through persistent listeners that name the method as a string. HubButtons is
 * public because the hub menu in HubScene uses it, as do the pause and result windows.
 */
using System.Collections.Generic;
using H.Framework.Windows;
using H.Internal.Avatars;
using H.Internal.CrossPromo;
using H.Internal.Windows;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The window prefabs that the scene assigns to WindowPrefabs, one a window class.</summary>
    public static class HubWindows
    {
        public static List<WindowPrefabs.SharedWindowPrefab> BuildPrefabs()
        {
            // Info is built once, outside the list, because two entries (Info and Error) refer to
            // this same prefab. The list pairs thirteen types with twelve prefab objects.
            Window info = Info();
            return new List<WindowPrefabs.SharedWindowPrefab>
            {
                Entry(WindowType.Settings, Settings()),
                Entry(WindowType.About, About()),
                Entry(WindowType.Info, info),
                Entry(WindowType.Error, info),
                Entry(WindowType.Leaderboards, Leaderboards()),
                Entry(WindowType.Avatars, Avatars()),
                Entry(WindowType.Customization, Customization()),
                Entry(WindowType.InGameCurrencyShop, SoftCurrencyShop()),
                Entry(WindowType.InGamePause, Pause()),
                Entry(WindowType.InGameResult, Result()),
                Entry(WindowType.AsyncLoader, AsyncLoader()),
                Entry(WindowType.CameraFlash, CameraFlash()),
                Entry(WindowType.Interstitial, Interstitial()),
            };
        }

        /// <summary>
        /// Pairs a window type with its prefab in the entry form that WindowPrefabs keeps in its
        /// list.
        /// </summary>
        static WindowPrefabs.SharedWindowPrefab Entry(WindowType type, Window prefab) =>
            new WindowPrefabs.SharedWindowPrefab { type = type, prefab = prefab };

        /// <summary>A prefab root: a RectTransform with the window and the components given.</summary>
        static T Root<T>(string name, params System.Type[] components) where T : Window
        {
            // Adding RectTransform first turns the object into a UI rect. The extra components,
            // such as CanvasGroup and CloseableWindow, follow, and the window class comes last, so
            // those components are already present when it is added.
            GameObject go = EngineHost.Prefab(name);
            go.AddComponent<RectTransform>();
            foreach (System.Type type in components) go.AddComponent(type);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Shorthand for a UI child carrying an Image, used for icons, backgrounds and avatar
        /// pictures.
        /// </summary>
        static Image Img(string name, Transform parent) => UI(name, parent).AddComponent<Image>();

        /// <summary>A toggle whose onValueChanged the scene wires to the handler on the same object.</summary>
        static T Toggle<T>(string name, Transform parent, string label, string handler) where T : MonoBehaviour
        {
            GameObject go = UI(name, parent, typeof(Image));
            Toggle toggle = go.AddComponent<Toggle>();
            // The toggle starts on. This is set before the handler is wired below, so this
            // assignment reaches no handler.
            toggle.isOn = true;
            T component = go.AddComponent<T>();
            EngineHost.AddPersistentListener(toggle.onValueChanged, component, handler);
            // The label's name comes from the toggle's: "MusicToggle" gives "MusicLabel" and
            // "SoundToggle" gives "SoundLabel". A name without "Toggle" is used unchanged.
            Label(name.Replace("Toggle", "Label"), go.transform, label);
            return component;
        }

        static Window Settings()
        {
            var window = Root<WindowSettings>("WindowSettings", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            Label("SettingsTitle", t, "SETTINGS");
            // Given a target and a method name, Button hooks the click to that method; here it is
            // the window's Hide.
            Button("CloseButton", t, window, "Hide");
            // Music and sound each get their own settings component, wired to OnChangeStatus on
            // the same object as the toggle.
            Toggle<MusicSettingsToggle>("MusicToggle", t, "MUSIC", "OnChangeStatus");
            Toggle<SFXSettingsToggle>("SoundToggle", t, "SOUND", "OnChangeStatus");

            // The profile: avatar (opens the avatar list) and the nickname field.
            Button avatar = Button("AvatarEditButton", t);
            // OpenAvatarsWindow is named as a string, so renaming that method breaks the wiring
            // without a compile error.
            EngineHost.AddPersistentListener(avatar.onClick, avatar.gameObject.AddComponent<AvatarEditButton>(), "OpenAvatarsWindow");
            // CurrentPlayerAvatarView sits on the same button object, with its picture as a child
            // Image.
            Add<CurrentPlayerAvatarView>(avatar.gameObject, "avatarImage", Img("AvatarImage", avatar.transform));

            GameObject nickname = UI("NicknameField", t, typeof(Image));
            InputField field = nickname.AddComponent<InputField>();
            // The input field's end-of-edit event goes to PlayerNicknameField.OnFinishEdit on the
            // same object.
            EngineHost.AddPersistentListener(field.onEndEdit, nickname.AddComponent<PlayerNicknameField>(), "OnFinishEdit");

            Button facebook = Button("FacebookButton", t);
            facebook.gameObject.AddComponent<Animator>();
            // The login component gets the reward amount, reward icon and connection status as
            // children of the button. Its OnClick is wired after it exists.
            var fbLogin = Add<SettingsFBLoginButton>(facebook.gameObject,
                "rewardValueField", Label("FacebookReward", facebook.transform),
                "rewardCurrencyIcon", Img("FacebookRewardIcon", facebook.transform),
                "connectionStatusText", Label("FacebookStatus", facebook.transform));
            EngineHost.AddPersistentListener(facebook.onClick, fbLogin, "OnClick");

            // These two buttons call the window's own OpenAbout and OpenSupportContact.
            Button("AboutButton", t, window, "OpenAbout");
            Button("SupportButton", t, window, "OpenSupportContact");
            return window;
        }

        static Window About()
        {
            var window = Root<WindowAbout>("WindowAbout", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            Label("AboutTitle", t, "ABOUT");
            Label("AboutText", t, "Ski2D. Made with the hub framework.");
            // URLButton receives its address through its url field.
            Add<URLButton>(Button("WebsiteButton", t).gameObject, "url", "http://www.gamestudio.example/");
            Button("CloseButton", t, window, "Hide");
            return window;
        }

        static Window Info()
        {
            // WindowInfo has no CloseableWindow, unlike Settings or About. It closes through Hide
            // listeners wired onto its buttons below.
            var window = Root<WindowInfo>("WindowInfo", typeof(CanvasGroup));
            Transform t = window.transform;
            // Close and No both call OnClickCancel; Yes calls OnClickOk.
            Button close = Button("CloseButton", t, window, "OnClickCancel");
            Button no = Button("NoButton", t, window, "OnClickCancel");
            Button yes = Button("YesButton", t, window, "OnClickOk");
            // Each of the three buttons gets a second listener to Hide. It is added after the one
            // Button set up, so the cancel or ok handler comes first in the list and Hide follows.
            foreach (Button b in new[] { close, no, yes }) EngineHost.AddPersistentListener(b.onClick, window, "Hide");
            Label("NoLabel", no.transform, "NO");
            Label("YesLabel", yes.transform, "YES");
            // The three buttons are handed over as GameObjects, not as Button components.
            Set(window, "titleField", Label("InfoTitle", t), "textField", Label("InfoText", t),
                "closeButton", close.gameObject, "cancelButton", no.gameObject, "okButton", yes.gameObject);
            return window;
        }

        /// <summary>
        /// Builds one leaderboard row prefab: a first-place icon, an avatar view, and place, name
        /// and score labels, all referenced by ScoreNodeView. Leaderboards calls it twice to get
        /// separate prefabs for ordinary rows and the player's own row.
        /// </summary>
        static GameObject ScoreNode(string name)
        {
            GameObject node = EngineHost.Prefab(name);
            node.AddComponent<RectTransform>();
            GameObject first = UI("FirstPlaceIcon", node.transform, typeof(Image));
            GameObject avatar = UI("NodeAvatar", node.transform);
            Add<LeaderboardsAvatarView>(avatar, "avatarImage", Img("NodeAvatarImage", avatar.transform));
            // The avatar view added above is fetched back with GetComponent, since Add's result
            // was not kept.
            Add<ScoreNodeView>(node, "firstPlaceIcon", first, "placeField", Label("Place", node.transform),
                "avatar", avatar.GetComponent<LeaderboardsAvatarView>(), "nameField", Label("Name", node.transform),
                "scoreField", Label("Score", node.transform));
            return node;
        }

        static ScrollRect Scroll(string name, Transform parent)
        {
            ScrollRect scroll = UI(name, parent).AddComponent<ScrollRect>();
            // The content is a child named Content. Callers reach it through scroll.content, as
            // Leaderboards does for listContent.
            scroll.content = UI("Content", scroll.transform).GetComponent<RectTransform>();
            return scroll;
        }

        static Window Leaderboards()
        {
            var window = Root<WindowLeaderboards>("WindowLeaderboards", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            Label("LeaderboardsTitle", t, "RANKING");
            ScrollRect list = Scroll("ScoreList", t);
            Image offline = Img("OfflineImage", t);
            Label("OfflineText", offline.transform, "NO CONNECTION");
            // The offline notice starts hidden.
            offline.gameObject.SetActive(false);
            Set(window, "normalScoreNodePrefab", ScoreNode("ScoreNode"), "playerScoreNodePrefab", ScoreNode("PlayerScoreNode"),
                "listContent", list.content, "playerScoreField", Label("PlayerScore", t), "offlineInfoImage", offline);
            Button("PlayButton", t, window, "StartGame");
            // The close button calls NormalHide with true as its argument, instead of the plain
            // Hide the other windows use.
            EngineHost.AddPersistentListener(Button("CloseButton", t).onClick, window, "NormalHide", true);
            // The swipe area holds the next and previous buttons, which a swipe presses.
            Transform swipe = UI("SwipeArea", t).transform;
            // C# evaluates arguments left to right, so Button creates NextButton under the swipe
            // area before swipe.Find looks it up by that name. The two names must match or Find
            // returns null.
            EngineHost.AddPersistentListener(Button("NextButton", swipe).onClick, Add<NextLeaderboardButton>(swipe.Find("NextButton").gameObject), "OnClick");
            EngineHost.AddPersistentListener(Button("PreviousButton", swipe).onClick, Add<PreviousLeaderboardButton>(swipe.Find("PreviousButton").gameObject), "OnClick");
            // The swipe listener sits on the same area that holds the two buttons.
            Add<LeaderboardSwipeListener>(swipe.gameObject, "minWidthPercentToSwipe", 0.3f, "minWidthPercentToMove", 0.05f);
            return window;
        }

        static Window Avatars()
        {
            // Builds the avatar picker: the player's nickname, a grid list that AvatarListBuilder
            // fills from a cell prefab, and a close button.
            var window = Root<WindowAvatar>("WindowAvatar", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            Label("AvatarTitle", t, "AVATAR");
            UI("PlayerNickname", t).AddComponent<PlayerNicknameLabel>();

            // The cell is a separate prefab, not a child of the window. It carries an Animator,
            // and the builder below is given the trigger name "Build".
            GameObject cell = EngineHost.Prefab("AvatarCell");
            cell.AddComponent<RectTransform>();
            cell.AddComponent<Image>();
            cell.AddComponent<Animator>();
            Add<AvatarView>(cell, "avatarImage", Img("CellImage", cell.transform));
            Button cellButton = TapButton(cell);
            GameObject frame = UI("SelectedFrame", cell.transform, typeof(Image));
            // A click calls AvatarButton.SetCurrentAvatar; the SelectedFrame child is handed to it
            // as buttonFrame.
            EngineHost.AddPersistentListener(cellButton.onClick, Add<AvatarButton>(cell, "buttonFrame", frame), "SetCurrentAvatar");

            ScrollRect scroll = Scroll("AvatarList", t);
            scroll.content.gameObject.AddComponent<GridLayoutGroup>().constraintCount = 4;
            // The builder lives on the scroll content and gets the cell prefab, a buildingDelay of
            // 0.3 and a singleElementAnimationDelay of 0.05.
            Add<AvatarListBuilder>(scroll.content.gameObject, "avatarButtonPrefab", cell, "buildingDelay", 0.3f,
                "singleElementAnimationDelay", 0.05f, "triggerName", "Build");
            Button("CloseButton", t, window, "Hide");
            return window;
        }

        static Window Customization()
        {
            var window = Root<WindowCustomization>("WindowCustomization", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            GameObject titleBar = UI("CategoryTitle", t);
            Text mainCategory = Label("CategoryName", titleBar.transform);

            // The category header, category container and item button are built as separate
            // prefabs, not under the window, and are handed to it through Set below.
            GameObject header = EngineHost.Prefab("CategoryHeader");
            header.AddComponent<RectTransform>();
            Label("CategoryHeaderText", header.transform);
            GameObject container = EngineHost.Prefab("CategoryItems");
            container.AddComponent<RectTransform>();

            GameObject item = EngineHost.Prefab("VanityItem");
            item.AddComponent<RectTransform>();
            item.AddComponent<Image>();
            item.AddComponent<Animator>();
            Button itemButton = TapButton(item);
            GameObject locked = UI("Locked", item.transform);
            // The Locked child groups the price label and currency icon, and VanityItemButton
            // receives it as lockedContainer.
            var vanity = Add<VanityItemButton>(item, "itemIcon", Img("ItemIcon", item.transform), "lockedContainer", locked,
                "priceField", Label("Price", locked.transform), "currencyIcon", Img("PriceIcon", locked.transform));
            EngineHost.AddPersistentListener(itemButton.onClick, vanity, "OnClick");

            // Two scroll views are made here, a small list and a full-screen list;
            // biggerWindowHeight is 1400.
            Set(window, "smallListContainer", Scroll("SmallList", t), "fullScreenListContainer", Scroll("FullScreenList", t),
                "categoryHeaderPrefab", header, "categoryContainerPrefab", container, "buttonPrefab", item,
                "mainCategoryTextField", mainCategory, "biggerWindowHeight", 1400f);
            Button("CloseButton", t, window, "Hide");
            return window;
        }

        static Window SoftCurrencyShop()
        {
            var window = Root<WindowSoftCurrencyShop>("WindowSoftCurrencyShop", typeof(CanvasGroup), typeof(CloseableWindow));
            Transform t = window.transform;
            Label("ShopTitle", t, "COINS");

            GameObject pack = EngineHost.Prefab("CurrencyPack");
            pack.AddComponent<RectTransform>();
            pack.AddComponent<Image>();
            Button buy = TapButton(pack);
            // The pack button gets its picture, name, amount, price and both currency icons as
            // children of the pack.
            var packButton = Add<SoftCurrencyPackButton>(pack, "imageField", Img("PackImage", pack.transform),
                "nameField", Label("PackName", pack.transform), "valueField", Label("PackAmount", pack.transform),
                "priceField", Label("PackPrice", pack.transform), "softCurrencyIcon", Img("SoftIcon", pack.transform),
                "hardCurrencyIcon", Img("HardIcon", pack.transform));
            EngineHost.AddPersistentListener(buy.onClick, packButton, "OnClick");

            // The one pack prefab serves as both topCurrencyPackPrefab and currencyPackPrefab.
            Set(window, "packsScroll", Scroll("PackList", t), "topCurrencyPackPrefab", pack, "currencyPackPrefab", pack,
                "currencyIcon", Img("CurrencyIcon", t));
            Button("CloseButton", t, window, "Hide");
            return window;
        }

        static Window Pause()
        {
            // The pause window has no CloseableWindow. It gets an animationTime of 0.2, a raycast
            // blocker, a background and two resume controls.
            var window = Root<WindowPause>("WindowPause", typeof(CanvasGroup));
            Transform t = window.transform;
            Set(window, "animationTime", 0.2f);
            Image blocker = Img("RaycastBlocker", t);
            Image background = Img("PauseBackground", t);
            Label("PauseTitle", background.transform, "PAUSED");

            // The starting overlay: a full-screen button that starts the run when pressed.
            GameObject fullScreen = UI("ResumeButton", t, typeof(Image), typeof(StartButton));
            Label("TapToStart", fullScreen.transform, "TAP TO START");
            // This is a second object named ResumeButton, a real Button whose click calls
            // ResumeButton.Resume, while the full-screen one above holds StartButton. Set tells
            // them apart by field (resumeFullScreenButton and resumeButton), not by name.
            Button resume = Button("ResumeButton", t);
            EngineHost.AddPersistentListener(resume.onClick, resume.gameObject.AddComponent<ResumeButton>(), "Resume");

            // The background goes in twice: as a GameObject and inside baseColorImages.
            // secondColorImages is empty.
            Set(window, "raycastBlocker", blocker, "background", background.gameObject, "resumeFullScreenButton", fullScreen,
                "resumeButton", resume.gameObject, "baseColorImages", new[] { background }, "secondColorImages", new Image[0]);

            // The pause window also carries the hub's settings, ranking and customization buttons.
            HubButtons(t);
            return window;
        }

        /// <summary>The hub's buttons (on the scene's menu and on the pause and result windows): settings, ranking, customization.</summary>
        public static void HubButtons(Transform t)
        {
            Add<WindowOpeningButton>(Button("SettingsButton", t).gameObject, "type", WindowType.Settings);
            Add<WindowOpeningButton>(Button("LeaderboardsButton", t).gameObject, "type", WindowType.Leaderboards);
            // Both buttons are looked up by name under t, and Find returns the first match. If t
            // already had a child with one of these names, that older child would be wired instead
            // of the new one.
            foreach (string name in new[] { "SettingsButton", "LeaderboardsButton" })
            {
                GameObject go = t.Find(name).gameObject;
                EngineHost.AddPersistentListener(go.GetComponent<Button>().onClick, go.GetComponent<WindowOpeningButton>(), "OpenWindow");
            }
            Button custom = Button("CustomizationButton", t);
            // Customization uses its own component and method,
            // CustomizationOpeningButton.OpenCustomization, rather than a WindowOpeningButton
            // type.
            EngineHost.AddPersistentListener(custom.onClick, custom.gameObject.AddComponent<CustomizationOpeningButton>(), "OpenCustomization");
        }

        static Window Result()
        {
            var window = Root<WindowResult>("WindowResult", typeof(CanvasGroup));
            Transform t = window.transform;
            Set(window, "animationTime", 0.2f);
            Image background = Img("ResultBackground", t);
            Label("ScoreLabel", t, "SCORE");
            Text current = Label("CurrentScore", t);
            Label("BestLabel", t, "BEST");
            Text best = Label("BestScore", t);

            Button share = Button("ShareButton", t);
            EngineHost.AddPersistentListener(share.onClick, share.gameObject.AddComponent<ShareButton>(), "Share");
            // The share button starts inactive; ContinueButton receives it below as shareButton.
            share.gameObject.SetActive(false);

            Button continueButton = Button("ContinueButton", t);
            // ContinueButton gets its fill image, a one-element border array and its icon, all
            // children of the continue button.
            var cont = Add<ContinueButton>(continueButton.gameObject, "fillInImage", Img("ContinueFill", continueButton.transform),
                "continueBorders", new[] { Img("ContinueBorder", continueButton.transform) },
                "continueIcon", Img("ContinueIcon", continueButton.transform), "shareButton", share.gameObject);
            EngineHost.AddPersistentListener(continueButton.onClick, cont, "Continue");
            Label("ContinueLabel", continueButton.transform, "CONTINUE");

            Button restart = Button("RestartGameButton", t);
            // Restart calls RestartGameButton.Retry on the same object.
            EngineHost.AddPersistentListener(restart.onClick, restart.gameObject.AddComponent<RestartGameButton>(), "Retry");

            // The current and best texts are passed twice: in resultScreenColorTexts and as the
            // score fields.
            Set(window, "baseColorImages", new[] { background }, "resultScreenColorTexts", new[] { current, best },
                "resultScreenColorImages", new Image[0], "currentScoreField", current, "bestScoreField", best);
            HubButtons(t);
            return window;
        }

        static Window AsyncLoader()
        {
            var window = Root<AsyncLoaderWindow>("AsyncLoaderWindow", typeof(CanvasGroup));
            Label("LoadingText", window.transform, "LOADING");
            return window;
        }

        /// <summary>
        /// The camera flash window is a bare Image with the window class: no CanvasGroup and no
        /// children.
        /// </summary>
        static Window CameraFlash() => Root<WindowCameraFlash>("WindowCameraFlash", typeof(Image));

        static Window Interstitial()
        {
            var window = Root<WindowInterstitial>("WindowInterstitial", typeof(CanvasGroup));
            Transform t = window.transform;
            // The promo and the close control each get their own CanvasGroup, passed to the window
            // as interstitialGroup and closeButton.
            GameObject promo = UI("Interstitial", t, typeof(CanvasGroup));
            // Clicking the promo calls the window's InterstitialClicked. The picture is a child of
            // that button.
            Button promoButton = Button("InterstitialButton", promo.transform, window, "InterstitialClicked");
            Image image = Img("InterstitialImage", promoButton.transform);
            GameObject closeGroup = UI("InterstitialClose", t, typeof(CanvasGroup));
            Button close = Button("CloseButton", closeGroup.transform, window, "Hide");
            // closeButton takes the close group's CanvasGroup, while the Button itself goes to
            // closeInterstitialButton.
            Set(window, "interstitialImage", image, "interstitialGroup", promo.GetComponent<CanvasGroup>(),
                "interstitialButton", promoButton, "closeInterstitialButton", close, "closeButton", closeGroup.GetComponent<CanvasGroup>());
            return window;
        }
    }
}

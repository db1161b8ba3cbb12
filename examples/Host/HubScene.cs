/*
 * Builds the hub's objects in the startup scene. Boot's startup builder runs this before the ski
 * scene. The scene gets a gameplay overlay canvas whose controller is handed the score field and
 * the coin counter, a menu canvas filled by HubWindows.HubButtons, and a root cross-promo object.
 * The coin counter's shop button opens the InGameCurrencyShop window, which HubWindows registers.
 */
using H.Common;
using H.Framework.Windows;
using H.Internal.CrossPromo;
using H.Internal.Windows;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The hub's part of the startup scene.</summary>
    public static class HubScene
    {
        public static void Build()
        {
            // The overlay's top bar: the score and the soft-currency counter, which opens the coin shop.
            GameObject overlay = UI("GameplayInterface", null, typeof(Canvas));
            Text score = Label("ScoreField", overlay.transform, "0");
            // The coin counter is a nested object with its own Canvas under the overlay.
            GameObject counter = UI("SoftCurrencyCounter", overlay.transform, typeof(Canvas));
            var softCurrency = Add<DorraniaSoftCurrencyCounter>(counter,
                "icon", UI("SoftCurrencyIcon", counter.transform).AddComponent<Image>(),
                "field", Label("SoftCurrency", counter.transform, "0"));
            Button shop = Button("ShopButton", counter.transform);
            // WindowOpeningButton holds the window type to open. The click reaches its OpenWindow
            // through the persistent listener added next, which names the method as a string.
            var opening = Add<WindowOpeningButton>(shop.gameObject, "type", WindowType.InGameCurrencyShop);
            EngineHost.AddPersistentListener(shop.onClick, opening, "OpenWindow");
            // The controller gets the counter component returned by Add above, so the counter must
            // be built first.
            Add<GameplayInterfaceController>(overlay, "scoreField", score, "colorizedImages", new Image[0],
                "defaultFont", new Font { name = "DefaultFont" }, "softCurrencyCounter", softCurrency);

            // The hub's menu: settings, ranking, customization.
            HubWindows.HubButtons(UI("HubMenu", null, typeof(Canvas)).transform);

            // The cross-promo object sits at the scene root, not under either canvas.
            Obj("CrossPromo", null, typeof(CrossPromoController));
        }
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Examples;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The example scenes shipped with the code's outside libraries.</summary>
    public static class ExampleScenes
    {
        public const string Menus = "FBMenus";
        public const string Cooldown = "Cooldown";
        public const string Cursor = "VRCursor";

        public static void Register()
        {
            EngineHost.RegisterScene("Example01", () => BuildScrollScene<Example01Scene, Example01ScrollView, Example01ScrollViewCell>(false));
            EngineHost.RegisterScene("Example02", () => BuildScrollScene<Example02Scene, Example02ScrollView, Example02ScrollViewCell>(true));
            EngineHost.RegisterScene("Example03", () => BuildScrollScene<Example03Scene, Example03ScrollView, Example03ScrollViewCell>(true));
            EngineHost.RegisterScene(Cooldown, BuildCooldownScene);
            EngineHost.RegisterScene(Cursor, BuildCursorScene);
            EngineHost.RegisterScene(Menus, BuildMenusScene);
        }

        static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        // A scroll view over a cell prefab (a Message text; a pressable Image in the examples with a
        // context), its position controller, and the scene script that hands it twenty items.
        static void BuildScrollScene<TScene, TView, TCell>(bool pressable)
            where TScene : MonoBehaviour where TView : MonoBehaviour where TCell : MonoBehaviour
        {
            GameObject canvas = UI("Canvas", null, typeof(Canvas));

            GameObject cell = EngineHost.Prefab("Cell");
            cell.AddComponent<RectTransform>();
            Text message = Label("Message", cell.transform);
            if (pressable)
            {
                Image image = cell.AddComponent<Image>();
                Button button = cell.AddComponent<Button>();
                Add<TCell>(cell, "message", message, "image", image, "button", button, "cellSpacing", 100f);
            }
            else Add<TCell>(cell, "message", message, "cellSpacing", 100f);

            GameObject view = UI("ScrollView", canvas.transform);
            var controller = view.AddComponent<ScrollPositionController>();
            GameObject content = UI("Content", view.transform);
            TView scrollView = Add<TView>(view, "scrollPositionController", controller, "cellBase", cell, "cellContainer", content.transform);

            Add<TScene>(Obj("Scene"), "scrollView", scrollView);

            // What a player sees of the view: the tinted (selected) cell and where each cell stands.
            Label("ViewState", canvas.transform).gameObject.AddComponent<ExampleReadout>().read = () =>
            {
                TCell[] cells = content.GetComponentsInChildren<TCell>();
                TCell selected = cells.FirstOrDefault(c => c.TryGetComponent(out Image i) && i.color.r == 0f);
                return (selected != null ? "selected " + selected.GetComponentInChildren<Text>().text + "; " : "")
                    + "y " + string.Join(" ", cells.Select(c => (c.transform.localPosition.y + 0f).ToString("0", CultureInfo.InvariantCulture)));
            };
        }

        // A cooldown button with a soft mask whose cut-off the effect drives from the elapsed time.
        static void BuildCooldownScene()
        {
            GameObject canvas = UI("Canvas", null, typeof(Canvas));
            GameObject buttonObject = UI("CooldownButton", canvas.transform, typeof(Image));
            CooldownButton cooldown = Add<CooldownButton>(buttonObject, "cooldownTimeout", 2f);

            GameObject mask = UI("CooldownMask", buttonObject.transform, typeof(Image));
            SoftMaskScript softMask = mask.AddComponent<SoftMaskScript>();
            Add<CooldownEffect_SAUIM>(mask, "cooldown", cooldown);

            Label("CutOff", canvas.transform).gameObject.AddComponent<ExampleReadout>().read =
                () => F(softMask.CutOff) + " (cooldown " + F(cooldown.CooldownTimeElapsed) + " of " + F(cooldown.CooldownTimeout) + " s)";
        }

        // A VR cursor (a small trigger) that follows the mouse, a target (a box) it can point at, and
        // spots on the screen that put the mouse there.
        static void BuildCursorScene()
        {
            GameObject cursor = Obj("VRCursor");
            Add<VRCursor>(cursor, "xSens", 0.01f, "ySens", 0.01f);
            BoxCollider cursorBox = cursor.AddComponent<BoxCollider>();
            cursorBox.isTrigger = true;
            cursorBox.size = new Vector3(0.2f, 0.2f, 0.2f);

            GameObject target = Obj("VRTarget");
            target.transform.position = new Vector3(2f, 3f, 0f);
            target.AddComponent<BoxCollider>();

            GameObject canvas = UI("Canvas", null, typeof(Canvas));
            Add<ExampleVRTarget>(target, "label", Label("Target", canvas.transform));
            Label("Cursor", canvas.transform).gameObject.AddComponent<ExampleReadout>().read = () => cursor.transform.position.ToString();

            // Mouse (200, 400) puts the cursor at (2, 3): on the target.
            Pad(canvas.transform, "Mouse OnTarget", new Vector3(200f, 400f, 0f));
            Pad(canvas.transform, "Mouse Away", new Vector3(800f, 1500f, 0f));
            Pad(canvas.transform, "Mouse Center", new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        }

        static void Pad(Transform parent, string name, Vector3 point) =>
            UI(name, parent, typeof(Image)).AddComponent<ExampleMousePad>().point = point;

        // The four menus of the SDK's examples, each on its own object, with a line that shows its status.
        static void BuildMenusScene()
        {
            GameObject canvas = UI("Canvas", null, typeof(Canvas));
            PropertyInfo status = typeof(Facebook.Unity.Example.MenuBase).GetProperty("Status", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string menu in new[] { "AccessTokenMenu", "AppEvents", "AppLinks", "Pay" })
            {
                // The menus are internal to the game's assembly: a scene refers to its scripts by name.
                Type type = typeof(Example01Scene).Assembly.GetType("Facebook.Unity.Example." + menu, true);
                Component component = Obj(menu).AddComponent(type);
                Label(menu + " status", canvas.transform).gameObject.AddComponent<ExampleReadout>().read = () => (string)status.GetValue(component);
            }
        }
    }
}

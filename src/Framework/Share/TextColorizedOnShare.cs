/*
 * Recolors its Text to the game config's TopBarColor instead of hiding it for a share screenshot,
 * and restores the color read in Awake when Show is called.
 */
using H.Common;
using H.Framework.Config;
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Share
{
    [RequireComponent(typeof(Text))]
    public class TextColorizedOnShare : ElementHidingOnShare
    {
        private Text textField;

        private Color baseColor;

        private void Awake()
        {
            textField = GetComponent<Text>();
            // Read only once, so a color set on the field after Awake is replaced by this one on
            // the next Show.
            baseColor = textField.color;
        }

        public override void Hide()
        {
            GameConfig config = HCommon.Config.GetGameConfig();
            textField.color = config.TopBarColor;

        }

        public override void Show()
        {
            textField.color = baseColor;
        }
    }
}

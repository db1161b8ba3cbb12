/*
 * Holds a Canvas-bound counter's icon Image and Text, set in the Inspector and exposed read-only
 * for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using H.Framework.PlayerSave;
using H.Framework.Config;

namespace H.Common {
    [RequireComponent(typeof(Canvas))]
    public class DorraniaSoftCurrencyCounter : MonoBehaviour {
        [SerializeField] private Image icon;
        [SerializeField] private Text field;

        public Image Icon => icon;
        public Text Field => @field;
    }
}

/*
 * Holds serialized references to two images and two text fields for a currency video pack button,
 * and gives the UI an OnClick entry point.
 */
using H.Framework.Config;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
    public class CurrencyVideoPackButton : MonoBehaviour
    {
        [SerializeField]
        Image imageField;
        [SerializeField]
        Image hardCurrencyIcon;
        [SerializeField]
        Text nameField;
        [SerializeField]
        Text valueField;

        public void OnClick() {
        }
    }
}

/*
 * Chains shop windows so that a purchase in one shop runs a pending action, and closing a shop
 * cancels the chain back up through the windows that opened it. AddChainActionListener puts a
 * listener on the shop window and links it to any listener above the button that opened the shop.
 * Hiding the window calls CancelAction, which cascades to the parent and hides each window.
 * TryProcessChainActionOnBuy instead calls BoughtItem on the buying window's listeners and
 * destroys them.
 */
using H.Common;
using H.Framework;
using H.Framework.Windows;
using UnityEngine;
using UnityEngine.Events;

namespace H.Internal.Listeners
{
    [RequireComponent(typeof(Window))]
    public class ShopChainActionListener : MonoBehaviour
    {
        [HideInInspector]
        public UnityAction onBuyItem;
        [HideInInspector]
        public ShopChainActionListener parentListener;

        void Start()
        {
            Window window = GetComponent<Window>();
            window.OnWindowHide += CancelAction;
        }

        public void CancelAction()
        {
            Window window = GetComponent<Window>();
            // Unsubscribing first means the Hide in CloseWindow cannot call CancelAction again
            // through OnWindowHide.
            window.OnWindowHide -= CancelAction;

            if (parentListener != null) {
                parentListener.CancelAction();
            }

            CloseWindow();
        }

        public void BoughtItem()
        {
            Window window = GetComponent<Window>();
            // Unsubscribed before hiding, so closing the window after a purchase is not treated as
            // a cancel.
            window.OnWindowHide -= CancelAction;

            if (onBuyItem != null) {
                onBuyItem();
            }

            CloseWindow();
        }

        void CloseWindow()
        {
            Window window = GetComponent<Window>();
            window.Hide();
        }

        public static void AddChainActionListener(Window window, GameObject buttonObject, UnityAction action)
        {
            GameObject shopObject = window.gameObject;
            ShopChainActionListener listener = shopObject.gameObject.AddComponent<ShopChainActionListener>();
            listener.onBuyItem += action;

            // This is null when the button is not inside a chained shop, and a null parent ends
            // the cancel cascade.
            ShopChainActionListener parentListener = buttonObject.GetComponentInParent<ShopChainActionListener>();
            listener.parentListener = parentListener;
        }

        public static void TryProcessChainActionOnBuy(GameObject buttonObject)
        {
            Window window = buttonObject.GetComponentInParent<Window>();
            ShopChainActionListener[] listeners = window.GetComponents<ShopChainActionListener>();

            foreach (ShopChainActionListener listener in listeners) {
                // Every listener on the window runs its action, in the order GetComponents returns
                // them.
                listener.BoughtItem();
                Destroy(listener);
            }
        }
    }
}

/*
 * Lets the user type a product name and start a canvas payment for it, with the outcome reported
 * through HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Buys a quantity of 1 with the purchaseitem action and leaves every optional argument
            // null.
            FB.Canvas.Pay(payProduct, "purchaseitem", 1, null, null, null, null, null, this.HandleResult);
        }
    }
}

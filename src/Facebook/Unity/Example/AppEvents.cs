/*
 * Offers a button that logs an achievement-unlocked app event with a description parameter,
 * updates the menu status, and points the log view at the app's analytics page.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Log App Event menu.
    /// </summary>
    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                var parameters = new Dictionary<string, object>();
                parameters.Add(AppEventParameterName.Description, "Clicked 'Log AppEvent' button");

                // The value argument is null, so the event carries no numeric amount, only its
                // name and the description parameter.
                FB.LogAppEvent(
                      AppEventName.UnlockedAchievement,
                      null,
                      parameters
                );

                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/"+FB.AppId);
            }
        }
    }
}

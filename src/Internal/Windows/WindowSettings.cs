/*
 * Settings-window actions. The support button logs analytics and opens the support website, and
 * the about button logs analytics and opens the about window. A mailto builder escapes its subject
 * and body before opening them as a URL.
 */
using H.Common;
using H.Common.Analytics;
using H.Internal;
using UnityEngine;

namespace H.Internal.Windows
{
	public class WindowSettings : WindowFromPoint
	{
		private const string SUPPORT_MAIL_ADDRESS = "support@gamestudio.example";
		private const string SUPPORT_WEBSITE = "http://www.gamestudio.example/support/";

		public void OpenSupportContact()
		{
			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.SUPPORT_CLICK, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
			Application.OpenURL(SUPPORT_WEBSITE);
		}

		private void SendMailToSupport()
		{
			string subject = CreateEscapeURL("Help");
			string body = CreateEscapeURL("Put your content here:\n\n");
			Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", SUPPORT_MAIL_ADDRESS, subject, body));
		}

		private string CreateEscapeURL(string content)
		{
			return WWW.EscapeURL(content).Replace("+", "%20");
		}

		public void OpenAbout()
		{
			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.ABOUT_CLICK, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_OPTIONS);
			HInternal.Windows.OpenAbout();
		}
	}
}

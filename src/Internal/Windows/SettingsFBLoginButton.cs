/*
 * A Facebook login button that logs out, rather than closing the window, when already connected.
 */
using H.Common;

namespace H.Internal.Windows
{
	public class SettingsFBLoginButton : FacebookLoginButton
	{
		public override void OnClick()
		{
			if (!isConnected)
			{
				HCommon.Social.LogInFacebook();
			}
			else
			{
				HCommon.Social.FBLogOut();
			}
		}
	}
}

/*
 * Player profile save holding the name, avatar, sign-in flag and play time. Merging keeps the
 * larger play time, fills only empty text fields from the other save and keeps a sign-in that
 * either side has. Name and avatar changes log an analytics event before storing the new value and
 * saving.
 */
using System;
using System.Globalization;
using UnityEngine;
using H.Common;
using H.Common.Analytics;

namespace H.Framework.PlayerSave {

	[Serializable]
	[CreateAssetMenu(fileName = "PlayerProfile.asset", menuName = "Dorrania/Save/PlayerProfile")]
	public class PlayerProfileSave : AbstractSaveData {

		public bool IsSignedIn {
			get {
				// True when the stored flag is set or the social module reports a Facebook login,
				// so setting false does not hide an active session.
				return this.isSignedIn || H.Common.HCommon.Social.IsFBLoggedIn();
			}
			set {
				this.isSignedIn = value;
			}
		}

		public string displayName = string.Empty;
		public string avatarUrl = string.Empty;
		public bool isSignedIn;
		public string localFacebookAvatarURL;
		public int totalPlayTime;

		public override bool IsLocal {
			get {
				return false;
			}
		}

		public override void MergeSave(AbstractSaveData mergeWith) {
			PlayerProfileSave mergingSave = (PlayerProfileSave)mergeWith;

			// Example: 120 here and 300 in the other save keep 300.
			this.totalPlayTime = Mathf.Max(this.totalPlayTime, mergingSave.totalPlayTime);

			if (string.IsNullOrEmpty(this.displayName) && !string.IsNullOrEmpty(mergingSave.displayName)) {
				this.displayName = mergingSave.displayName;
			}

			if (string.IsNullOrEmpty(this.avatarUrl) && !string.IsNullOrEmpty(mergingSave.avatarUrl)) {
				this.avatarUrl = mergingSave.avatarUrl;
			}
			if (string.IsNullOrEmpty(this.localFacebookAvatarURL) && !string.IsNullOrEmpty(mergingSave.localFacebookAvatarURL)) {
				this.localFacebookAvatarURL = mergingSave.localFacebookAvatarURL;
			}

			if(!isSignedIn && mergingSave.isSignedIn){
				isSignedIn = true;
			}
		}

		public void ChangeName(string newName) {
			var event_name = AnalyticsEventConst.NAME_CHANGED;
			var event_category = AnalyticsConst.VALUE_MENU;
			var event_action = AnalyticsConst.VALUE_OPTIONS;
			var event_label = AnalyticsConst.VALUE_PROFILE;	

			var parameters = new System.Collections.Generic.Dictionary<string, object>();
			parameters.Add(AnalyticsConst.PARAM_NICKNAME, newName);
       	
			// The event carries the name as typed, while the stored copy below is upper-cased.
			HCommon.Analytics.LogCustomEvent(event_name, event_category, event_action, event_label, parameters);	

			// Upper-casing uses the current culture, so the result can differ between device
			// locales.
			this.displayName = newName.ToUpper(CultureInfo.CurrentCulture);
			SaveLocally();
		}

		public void ChangeAvatarUrl(string url) {
			var event_name = AnalyticsEventConst.AVATAR_CHANGED;
			var event_category = AnalyticsConst.VALUE_MENU;
			var event_action = AnalyticsConst.VALUE_OPTIONS;
			var event_label = AnalyticsConst.VALUE_PROFILE;	

			var parameters = new System.Collections.Generic.Dictionary<string, object>();
			parameters.Add(AnalyticsConst.PARAM_AVATAR_ID, url);
       	
			HCommon.Analytics.LogCustomEvent(event_name, event_category, event_action, event_label, parameters);	

			this.avatarUrl = url;
			SaveLocally();
		}

		public void AddPlayTime(int time) {
			// Only the counter changes and nothing is saved here, so the new total persists only
			// on a later save.
			this.totalPlayTime += time;
		}

		public override void SaveLocally() {
			HCommon.Save.SaveProfile(this, true);
		}
	}
}

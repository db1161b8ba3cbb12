/*
 * Save data for reminder times, stored as strings in DateTimeParser's pattern. They are exposed as
 * DateTime properties that convert on every get and set. It reports itself as non-local and is
 * saved through HInternal.Save.SaveRemindersSettings.
 */
using System;
using H.Common;
using UnityEngine;

namespace H.Internal.Save
{
    public class RemindersSettingsSave : AbstractSaveData
    {
        [SerializeField]
        string signInReminderTime;
        [SerializeField]
        string facebookLoginRemiderTime;

        [SerializeField]
        int facebookLoginReminderCount = 1;

        public DateTime SignInReminderTime {
            get {
                // A string that was never set or is malformed reads back as DateTime.Now.
                return DateTimeParser.StringToDate(signInReminderTime);
            }
            set {
                // The pattern stops at whole seconds, so fractions of a second are lost on a round
                // trip.
                signInReminderTime = DateTimeParser.DateToString(value);
            }
        }

        public DateTime FacebookLoginReminderTime {
            get {
                return DateTimeParser.StringToDate(facebookLoginRemiderTime);
            }
            set {
                facebookLoginRemiderTime = DateTimeParser.DateToString(value);
            }
        }

        public void SetNextFacebookLoginReminder() {
        }

        public override bool IsLocal {
            get {
                return false;
            }
        }

        public override void MergeSave(AbstractSaveData mergeWith) {
        }

        public override void SaveLocally() {
            HInternal.Save.SaveRemindersSettings(this, true);
        }
    }
}

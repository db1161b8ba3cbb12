/*
 * Sound-effect and music toggles, both on for a fresh save. The save reports itself as local and
 * is saved through HInternal.Save.SaveSystemSettings.
 */
using H.Common;
using UnityEngine;

namespace H.Internal.Save
{
    public class SystemSettingsSave : AbstractSaveData
    {
        [SerializeField]
        public bool isSFXEnable = true;

        [SerializeField]
        public bool isMusicEnable = true;

        public override bool IsLocal {
            get {
                // IsLocal returns true here, unlike the hub tutorial and reminders saves, which
                // return false.
                return true;
            }
        }

        public override void MergeSave(AbstractSaveData mergeWith) {
        }

        public override void SaveLocally() {
            HInternal.Save.SaveSystemSettings(this, true);
        }
    }
}

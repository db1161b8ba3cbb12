/*
 * Save data that counts opened hub tutorials. It reports itself as non-local and is saved through
 * HCommon.Save.
 */
using H.Common;
using UnityEngine;

namespace H.Internal.Save
{
    public class HubTutorialSettingsSave : AbstractSaveData
    {
        [SerializeField]
        int openedTutorials;
        public int OpenedTutorials {
            get {
                return openedTutorials;
            }
        }

        /// <summary>
        /// This changes only the in-memory count; SaveLocally persists it.
        /// </summary>
        public void OpenTutorial() {
            openedTutorials++;
        }

        public override bool IsLocal {
            get {
                return false;
            }
        }

        public override void MergeSave(AbstractSaveData mergeWith) {
            HubTutorialSettingsSave mergeHubTutorialSettings = mergeWith as HubTutorialSettingsSave;
            // Merging keeps the larger count rather than summing, so local 3 and remote 5 give 5.
            if (this.openedTutorials < mergeHubTutorialSettings.openedTutorials) {
                this.openedTutorials = mergeHubTutorialSettings.openedTutorials;
            }
        }

        public override void SaveLocally() {
            HCommon.Save.SaveGame(this, true);
        }
    }
}

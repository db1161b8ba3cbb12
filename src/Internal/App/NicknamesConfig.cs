/*
 * Keeps a serialized list of nicknames and builds random names from it by appending a random
 * number, and can refill that list from a comma-separated text resource through the component's
 * context menu. The suffix range and the list are set in the asset; LoadFromFile overwrites the
 * list when the resource loads and leaves it unchanged when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using H.Framework.Config;
using UnityEngine;
using Random = UnityEngine.Random;

namespace H.Internal.App {
    [CreateAssetMenu (fileName = "NicknamesConfig.asset", menuName = "Dorrania/Config/NicknamesConfig")]
    public class NicknamesConfig : AbstractConfig {
        [SerializeField]
        private List<string> nicknames;
        [SerializeField]
        private int minNumberSuffix;
        [SerializeField]
        private int maxNumberSuffix;

        public string GetRandomNickname() {
            var text = string.Empty;
            if (nicknames.Count != 0) {
                text += nicknames[Random.Range(0, nicknames.Count)];
            }

            // The integer overload of Random.Range leaves out its upper bound, so min 1 and max
            // 100 give suffixes 1 to 99; with an empty list the result starts with the space.
            text += " " + Random.Range(minNumberSuffix, maxNumberSuffix);

            return text;
        }

        [ContextMenu ("LoadFromFile")]
        public void LoadFromFile() {
            var asset = Resources.Load("Nicknames/nicknamesList") as TextAsset;
            if (asset == null) {
                return;
            }

            // Each comma-separated entry loses surrounding whitespace and then double quotes, and
            // empty entries are dropped, so the text ` "Bob", "Ann",` becomes Bob and Ann.
            nicknames = asset.text.Split(',')
                .Select(q => q.Trim().Trim('"'))
                .Where(q => !string.IsNullOrEmpty(q))
                .ToList();
        }
    }
}

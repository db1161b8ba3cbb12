/*
 * Holds the key-to-text map that TranslatedText reads, created empty in Awake; until entries are
 * added, every lookup falls back to the key.
 */
using System.Collections.Generic;
using H.Games.Ski2D.Auxiliaries;

namespace H.Games.Ski2D.Translations
{
    public class TranslationsController : SkiSingleton<TranslationsController>
    {
        public Dictionary<string, string> translationIDs;

        private void Awake()
        {
            translationIDs = new Dictionary<string, string>();
        }
    }
}

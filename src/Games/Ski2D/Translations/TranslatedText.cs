/*
 * Replaces the attached Text with the translation of its key on Start, or shows the key itself
 * when no translation exists. GetTranslatedText gives code the same lookup. All instances share
 * one controller reference held in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Ski2D.Translations
{
    [RequireComponent(typeof(Text))]
    public class TranslatedText : MonoBehaviour
    {
        [SerializeField]
        private string key;
        private static TranslationsController translationsController;

        private void Start()
        {
            // Fetched on first use and then kept in the static field for every later instance and
            // for GetTranslatedText.
            if (translationsController == null)
            {
                translationsController = TranslationsController.GetInstance();
            }

            Translate();
        }

        /// <summary>
        /// Runs only from Start, so entries added to translationIDs afterwards do not update text
        /// that is already shown.
        /// </summary>
        private void Translate()
        {
            Text textComponent = GetComponent<Text>();
            if (translationsController.translationIDs.ContainsKey(key))
            {
                textComponent.text = translationsController.translationIDs[key];
            }
            else
            {
                textComponent.text = key;
            }
        }

        public static string GetTranslatedText(string key)
        {
            if (translationsController == null)
            {
                translationsController = TranslationsController.GetInstance();
            }

            if (translationsController.translationIDs.ContainsKey(key))
            {
                return translationsController.translationIDs[key];
            }

            return key;
        }
    }
}

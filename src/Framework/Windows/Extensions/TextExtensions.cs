/*
 * Animates a Text's content over a given time with coroutines run on the Text itself. Each public
 * method starts a coroutine, and TryReplaceCoroutines then stops the previous one recorded in a
 * TextCoroutineAnimation and records the new one, so one animation runs at a time. A finished
 * coroutine writes the exact final text and destroys that component. Time is unscaled, so
 * animations run while Time.timeScale is 0.
 */
using System.Collections;
using H.Framework.Windows.UIHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Windows.Extensions
{
    public static class TextExtensions
    {
        public static void AnimateNumericValue(this Text textField, int targetValue, float time)
        {
            // StartCoroutine runs the coroutine up to its first yield before returning, so the
            // first frame of text is already written here.
            Coroutine coroutine = textField.StartCoroutine(AnimateNumericCoroutine(textField, targetValue, time));
            TryReplaceCoroutines(textField, coroutine);
        }

        public static void AnimateNumericValue(this Text textField, long targetValue, float time)
        {
            Coroutine coroutine = textField.StartCoroutine(AnimateNumericCoroutine(textField, targetValue, time));
            TryReplaceCoroutines(textField, coroutine);
        }

        private static IEnumerator AnimateNumericCoroutine(Text textField, long targetValue, float time)
        {
            long startValue = 0L;
            // Starts from the number currently shown; text that does not parse as a plain integer,
            // such as "1,000" or an empty string, starts from 0.
            long.TryParse(textField.text, out startValue);

            float currentTime = 0f;

            // A time of zero or less skips the loop; the line after it shows the target.
            while (currentTime < time)
            {
                currentTime = Mathf.Min(time, currentTime + Time.unscaledDeltaTime);

                // Lerp works in float, so start 100, target 200 and time 0.5 show "150" after 0.25
                // s. Values above about 16 million lose precision until the final line writes the
                // exact target.
                textField.text = Mathf.Lerp(startValue, targetValue, currentTime / time).ToString("0");

                yield return null;
            }

            textField.text = targetValue.ToString();

            RemoveCoroutine(textField);
        }

        public static void AnimateText(this Text textField, string targetText, float time)
        {
            Coroutine coroutine = textField.StartCoroutine(AnimateTextCoroutine(textField, targetText, time));
            TryReplaceCoroutines(textField, coroutine);
        }

        private static IEnumerator AnimateTextCoroutine(Text textField, string targetText, float time)
        {
            textField.text = string.Empty;

            float currentTime = 0f;
            int targetLength = targetText.Length;

            while (currentTime < time)
            {
                currentTime = Mathf.Min(time, currentTime + Time.unscaledDeltaTime);

                // Number of revealed characters; for "Hello" over 1 s, this is 2 at 0.4 s, showing
                // "He".
                int textLength = Mathf.RoundToInt(Mathf.Lerp(0, targetLength, currentTime / time));

                // The unrevealed rest stays in the string inside a fully transparent rich-text
                // color tag, so it keeps its place in the layout; this needs rich text enabled on
                // the Text.
                textField.text = targetText.Substring(0, textLength) +
                    "<color=\"#00000000\">" + targetText.Substring(textLength) + "</color>";

                yield return null;
            }

            textField.text = targetText;

            RemoveCoroutine(textField);
        }

        private static void TryReplaceCoroutines(Text textField, Coroutine coroutine)
        {
            TextCoroutineAnimation coroutineAnimation = textField.gameObject.GetComponent<TextCoroutineAnimation>();

            if (coroutineAnimation != null)
            {
                textField.StopCoroutine(coroutineAnimation.currentCoroutine);
                coroutineAnimation.currentCoroutine = coroutine;
            }
            else
            {
                coroutineAnimation = textField.gameObject.AddComponent<TextCoroutineAnimation>();
                coroutineAnimation.currentCoroutine = coroutine;
            }
        }

        private static void RemoveCoroutine(Text textField)
        {
            TextCoroutineAnimation coroutineAnimation = textField.GetComponent<TextCoroutineAnimation>();

            if (coroutineAnimation != null)
            {
                Object.Destroy(coroutineAnimation);
            }
        }
    }
}

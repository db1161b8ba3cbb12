/*
 * Holds the coroutine currently animating this Text, so TextExtensions can stop it before starting
 * another.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Windows.UIHelpers
{
    [RequireComponent(typeof(Text))]
    public class TextCoroutineAnimation : MonoBehaviour
    {
        public Coroutine currentCoroutine;
    }
}

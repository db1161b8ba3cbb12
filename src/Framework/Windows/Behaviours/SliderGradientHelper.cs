/*
 * Writes the slider's value, as scaled offsets, to the _GradientOffsets vector of its fill image's
 * material, once in Awake for the starting value and again on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Windows.Behaviours
{
    [RequireComponent(typeof(Slider))]
    public class SliderGradientHelper : MonoBehaviour
    {
        [SerializeField] Vector4 gradientOffsets = default;
        [SerializeField] float gradientScaleFactor = default;

        Image fillImage;

        private void Awake()
        {
            Slider slider = GetComponent<Slider>();
            fillImage = slider.fillRect.GetComponent<Image>();
            // A copy of its own, so sliders sharing a material do not overwrite each other's offsets.
            fillImage.material = new Material(fillImage.material);

            slider.onValueChanged.AddListener(OnSliderChange);

            OnSliderChange(slider.value);
        }

        private void OnSliderChange(float value)
        {
            Vector4 newOffsets = gradientOffsets;

            // Example: value 0.75 with factor 2 gives 0.5 times the serialized offsets, while a
            // value of about 1 writes the serialized offsets unscaled rather than zero.
            if (!Mathf.Approximately(value, 1))
            {
                newOffsets = (1 - value) * gradientScaleFactor * gradientOffsets;
            }

            fillImage.material.SetVector("_GradientOffsets", newOffsets);
        }
    }
}

/*
 * Holds a color as a serialized four-float RGBA array and converts implicitly to and from Unity's
 * Color.
 */
using System;
using UnityEngine;

namespace H.Framework.Utils
{
    [Serializable]
    public class SerializableColor : PropertyAttribute 
    {
        [SerializeField]
        private float[] rgba;

        public Color Color
        {
            // Builds a new Color on each read, while the setter writes into the existing array.
            get { return new Color(rgba[0], rgba[1], rgba[2], rgba[3]); }
            set 
            {
                rgba[0] = value.r;
                rgba[1] = value.g;
                rgba[2] = value.b;
                rgba[3] = value.a;
            }
        }

        public SerializableColor()
        {
            // Without arguments the color starts as opaque white, with all channels 1.
            rgba = new float[4];

            for (int i = 0; i < rgba.Length; i++)
            {
                rgba[i] = 1.0f;
            }
        }

        public SerializableColor(Color color)
        {
            rgba = new float[4];
            // The array must exist before the Color setter writes into it.
            Color = color;
        }

        public static implicit operator Color(SerializableColor rValue)
        {
            // A null SerializableColor throws NullReferenceException here.
            return new Color(rValue.rgba[0], rValue.rgba[1], rValue.rgba[2], rValue.rgba[3]);
        }
        
        public static implicit operator SerializableColor(Color rValue)
        {
            return new SerializableColor(rValue);
        }
    }
}

/*
 * Holds a colour as hue, saturation, value and alpha in the 0 to 1 range and converts it
 * implicitly to Unity's RGB Color. The float constructors clamp each channel. The int constructors
 * treat 0 to 255 as the full range, so 128 gives about 0.502, and values outside that range are
 * clamped. Overloads without alpha make the colour fully opaque.
 */
using UnityEngine;

namespace GarnoNo
{
    public struct ColorHSV
    {
        public float h;
        public float s;
        public float v;
        public float a;

        public ColorHSV(float h, float s, float v, float a)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            this.a = Mathf.Clamp01(a);
        }

        public ColorHSV(float h, float s, float v)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            this.a = 1f;
        }

        public ColorHSV(int h, int s, int v, int a)
        {
            this.h = Mathf.Clamp01((float) h / 255f);
            this.s = Mathf.Clamp01((float) s / 255);
            this.v = Mathf.Clamp01((float) v / 255);
            this.a = Mathf.Clamp01((float) a / 255);
        }

        public ColorHSV(int h, int s, int v)
        {
            this.h = Mathf.Clamp01((float) h / 255f);
            this.s = Mathf.Clamp01((float) s / 255);
            this.v = Mathf.Clamp01((float) v / 255);
            this.a = 1f;
        }

        public ColorHSV(Color c)
        {
            // RGBToHSV writes straight into the fields, so this path does no clamping, and alpha
            // is copied unchanged.
            Color.RGBToHSV(c, out h, out s, out v);
            a = c.a;
        }

        public static implicit operator Color(ColorHSV c)
        {
            // HSVToRGB returns an opaque colour, so the stored alpha is applied afterwards.
            Color rgb = Color.HSVToRGB(c.h, c.s, c.v);
            rgb.a = c.a;
            return rgb;
        }
    }
}

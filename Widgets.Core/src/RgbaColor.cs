/*
 * A color as red, green, blue and alpha bytes. A uint converts as 0xRRGGBBAA and a tuple as
 * (r, g, b, a).
 */
namespace Widgets.Core
{
    public readonly struct RgbaColor
    {
        public readonly byte R;
        public readonly byte G;
        public readonly byte B;
        public readonly byte A;

        public RgbaColor(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public RgbaColor WithAlpha(byte a) => new RgbaColor(R, G, B, a);

        public static implicit operator RgbaColor((byte R, byte G, byte B, byte A) value) => new RgbaColor(value.R, value.G, value.B, value.A);

        public static implicit operator RgbaColor(uint rgba) => new RgbaColor((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
    }

    public static class RgbaColors
    {
        public static readonly RgbaColor Black = 0x000000FFu;
        public static readonly RgbaColor Magenta = 0xFF00FFFFu;
    }
}

/*
 * Thickness is the space on each side of a widget; one number gives the same space on all four.
 * Alignment pairs an AlignmentType with the weight that grids share their free space by; a widget's
 * default alignment stretches with weight 1.
 */
namespace Widgets.Core
{
    public readonly struct Thickness
    {
        public readonly float Left;
        public readonly float Top;
        public readonly float Right;
        public readonly float Bottom;

        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Horizontal => Left + Right;
        public float Vertical => Top + Bottom;

        public static implicit operator Thickness(float all) => new Thickness(all, all, all, all);
    }

    public readonly struct Alignment
    {
        public static readonly Alignment Default = new Alignment(AlignmentType.Stretch);
        public static readonly Alignment Center = new Alignment(AlignmentType.Center);

        public readonly AlignmentType Type;
        public readonly float Weight;

        public Alignment(AlignmentType type, float weight = 1)
        {
            Type = type;
            Weight = weight;
        }
    }
}

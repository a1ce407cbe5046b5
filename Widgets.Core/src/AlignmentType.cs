/*
 * Bit values combined by OR: placement uses the low bits and sizing uses bit 4 and up. For
 * example, MinimizeEnd is 32 | 4 = 36.
 */
namespace Widgets.Core
{
    public enum AlignmentType
    {
        Default = 0,

        Start = 1,
        Center = 2,
        End = 4,

        Maximize = 1 << 4,
        Minimize = 1 << 5,
        Fixed = 1 << 6,

        MinimizeStart = Minimize | Start,
        MinimizeCenter = Minimize | Center,
        MinimizeEnd = Minimize | End,

        // The names the Ext layouts read: sides, stretching by weight, and an overflow flag.
        None = Default,
        Left = Start,
        Top = Start,
        Right = End,
        Bottom = End,
        Stretch = Maximize,
        Fill = Maximize | Fixed,
        Leave = MinimizeEnd,
        Distributed = MinimizeCenter,
        Overflow = 1 << 7,
    }
}

/*
 * Flags for the edges a Resizer drags; corners combine one vertical and one horizontal edge.
 */
using System;

namespace NortaZo.VirtualWindows.Controls
{
    [Flags]
    public enum ResizeDirection
    {
        Left = 0x1000,
        Top = 0x100,
        Right = 0x10,
        Bottom = 0x1,
        TopLeft = Top | Left,
        TopRight = Top | Right,
        BottomLeft = Bottom | Left,
        BottomRight = Bottom | Right
    }
}

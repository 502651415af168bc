/*
 * Declares the palette display styles and a delegate type that carries a chosen color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace InkPresentationSample_StrokeSize
{
    public enum Style
    {
        AlwaysShow, Toggle
    }

    public delegate void PaletteEventHandler(Color color);
}

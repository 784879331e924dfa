/*
 * Declares the handler signature for a scroll start, reusing ScrollEventArgs.
 */
namespace MegaManRipoff.MainGameClasses
{
    delegate void ScrollStart(object sender, ScrollEventArgs e);
}

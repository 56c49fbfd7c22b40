/*
 * Declares a delegate that takes no parameters and returns nothing.
 */
namespace FENBEVIA.View
{
    public delegate void RefreshdelegateDisplay();
}

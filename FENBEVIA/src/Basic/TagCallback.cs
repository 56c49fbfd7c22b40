/*
 * Declares a delegate that takes one tag string and returns nothing.
 */
namespace Basic
{
    public delegate void TagCallback(string strTag);
}

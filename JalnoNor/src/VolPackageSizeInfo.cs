/*
 * Declares an empty internal class that holds no fields or methods.
 */
using System.Windows.Forms;

namespace JalnoNor
{
    class VolPackageSizeInfo
    {
    }
}

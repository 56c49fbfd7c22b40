using System;
using System.Windows.Forms;
namespace AlteFen
{
    /// <summary>
    /// The one-to-X sorter settings panel; drivers add their defaults to a config being saved.
    /// </summary>
    public class Setting124UC : UserControl
    {
        public static event Action<FsConfig> OnSave;
    }
}

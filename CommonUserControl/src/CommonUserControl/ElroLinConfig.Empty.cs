using Newtonsoft.Json;
using System.Windows.Forms;
using PostSharp.Patterns.Diagnostics;

namespace CommonUserControl
{
    public partial class ElroLinConfig : UserControl
    {
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace common.Theme
{
    /// <summary>
    /// The suite's colours: the blue of title bars and buttons, the light grey of panels.
    /// </summary>
    public static class ThemeColors
    {
        public static Color ThemeColor = Color.FromArgb(78, 154, 219);
        public static Color LightBackColor = Color.FromArgb(240, 240, 240);
    }

    /// <summary>
    /// A form that paints its title bar and buttons in the theme colour: each form says where in
    /// its ApplyTheme(Color) override, and calls ApplyTheme() once its controls exist.
    /// </summary>
    public class ThemeForm : Form
    {
        protected void ApplyTheme()
        {
            ApplyTheme(ThemeColors.ThemeColor);
        }

        protected virtual void ApplyTheme(Color themeColor)
        {
        }
    }
}

/*
 * A Windows Forms progress bar that draws a centred caption over itself. Setting Text, TextColor
 * or Font stores the value in a private field and calls Invalidate, which triggers a repaint.
 * WndProc lets the base bar paint first, then draws the caption on top through the window's device
 * context.
 */
using ServiceStack.OrmLite;
using System;

namespace FENBEVIA.View
{
        [System.ComponentModel.ToolboxItem(true)]
        public class TextProgressBar : System.Windows.Forms.ProgressBar
        {
            [System.Runtime.InteropServices.DllImport(@"user32.dll ", EntryPoint = "GetWindowDC")]
            private static extern IntPtr GetWindowDC(IntPtr hWnd);

            [System.Runtime.InteropServices.DllImport(@"user32.dll ", EntryPoint = "ReleaseDC")]
            private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);


            /// <summary>
            /// Backing field for Text, starting empty, kept here instead of in the base control;
            /// the overlay in WndProc measures and draws from it.
            /// </summary>
            string text = "";
            [System.ComponentModel.Bindable(true)]
            [System.ComponentModel.Browsable(true)]
            public override string Text
            {
                get
                {
                    return text;
                }
                set
                {
                    text = value;
                    Invalidate();
                }
            }


            System.Drawing.Color textColor = System.Drawing.Color.Black;
            public System.Drawing.Color TextColor
            {
                get
                {
                    return textColor;
                }
                set
                {
                    textColor = value;
                    Invalidate();
                }
            }


            /// <summary>
            /// Default caption font is SimSun at 9 points; setting Font replaces it whole and
            /// repaints.
            /// </summary>
            System.Drawing.Font font = new System.Drawing.Font("SimSun", 9);
            [System.ComponentModel.Browsable(true)]
            public override System.Drawing.Font Font
            {
                set
                {
                    font = value;
                    Invalidate();
                }
                get
                {
                    return font;
                }
            }


            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                // The base handler paints the bar first so the caption drawn afterwards ends up on
                // top of it.
                base.WndProc(ref m);
                if (m.Msg == 0x0F || m.Msg == 0x133)
                {
                    IntPtr hdc = GetWindowDC(m.HWnd);
                    // A zero device context handle means nothing can be drawn, so the message is
                    // left as the base handled it.
                    if (hdc.ToInt32() == 0)
                    {
                        return;
                    }
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc);

                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(textColor);
                    System.Drawing.SizeF size = g.MeasureString(text, font);
                    //绘制文本
                    float x = (this.Width - size.Width) / 2;
                    float y = (this.Height - size.Height) / 2;
                    g.DrawString(this.Text, font, brush, x, y);
                    m.Result = IntPtr.Zero;
                    // The brush, Graphics and device context are released on every handled message
                    // so no GDI handles build up.
                    brush.Dispose();
                    g.Dispose();
                    ReleaseDC(m.HWnd, hdc);
                }
            }

        }
}

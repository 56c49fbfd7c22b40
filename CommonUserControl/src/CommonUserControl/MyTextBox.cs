namespace CommonUserControl
{
    /// <summary>A text box with a grey hint while empty (PlaceHolderStr).</summary>
    public class MyTextBox : WatermarkTextBox
    {
        public string PlaceHolderStr
        {
            get { return EmptyTextTip; }
            set { EmptyTextTip = value; }
        }
    }
}

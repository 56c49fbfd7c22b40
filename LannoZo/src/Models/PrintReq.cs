namespace LannoZo.Models
{
    /// <summary>
    /// One label of a print batch: the JSON rows, the template name and the printer. PrintResult is 0 while
    /// pending, 1 once printed and 2 on failure.
    /// </summary>
    public class PrintReq
    {
        public string data { get; set; }

        public string templateName { get; set; }

        public string printer { get; set; }

        public int PrintResult { get; set; }
    }
}

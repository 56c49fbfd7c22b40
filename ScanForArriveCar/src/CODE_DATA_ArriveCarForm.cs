namespace ScanForArriveCar
{
    public class CODE_DATA＿ArriveCarForm : HttpTransport.CODE_DATA＿ArriveCar
    {
        /// <summary>
        /// Row index on the form; the base arrival record has none.
        /// </summary>
        public int index { get; set; }
    }
}

/*
 * Adds a settable integer index to the inherited transport data class.
 */
namespace ScanForDepart
{
    public class CODE_DATA＿DepartCarForm : HttpTransport.CODE_DATA＿DepartCar
    {
        public int index { get; set; }
    }
}

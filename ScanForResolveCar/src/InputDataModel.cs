/*
 * Holds six settable string inputs for this screen, covering scan code, car sign number and
 * signature fields.
 */
namespace ScanForResolveCar
{
    public class InputDataModel
    {
        public string input_ScanCode { get; set; }

        public string input_CarSignNum { get; set; }

        public string input_SignatureStatue { get; set; }

        public string input_LastSignatureNum { get; set; }

        public string input_MidSignatureNum { get; set; }

        public string input_ReasonForSignatureStatue { get; set; }
    }
}

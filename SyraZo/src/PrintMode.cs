/*
 * Integer codes for the two print modes, with Frx = 1 and Fpx = 2.
 */
using Push.Core;

namespace SyraZo {
    public class PrintMode {
        public const int Frx = 1;
        public const int Fpx = 2;
    }
}

/*
 * Build lets the compiler infer both type arguments from the master and item passed in.
 */
namespace Push.BRAVEREN.Common
{
    public class OpEffect
    {
        public static OpEffect<MInfo, TInfo> Build<MInfo, TInfo>(OpType op, MInfo master, TInfo info)
            => new OpEffect<MInfo, TInfo>(op, master,info);
    }
}

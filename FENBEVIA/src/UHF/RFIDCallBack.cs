/*
 * Declares a cdecl delegate that can be marshalled to native code; it receives a pointer and an
 * int event code.
 */
using System;
using System.Runtime.InteropServices;


namespace UHF
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void RFIDCallBack(IntPtr p, int nEvt);
}

/*
 * Piecewise file reader that exposes a Block buffer, its BlockSize, the FileSize and a settable
 * Position, and can be disposed.
 */
using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// 文件异步读取接口，用于接口返回异步的文件读取
	/// </summary>
	public interface IFileAsyncReader : IDisposable
	{
		int BlockSize { get; }
		byte[] Block { get; }

		IFileAsyncReader Open();

		long FileSize { get; }

		long Position { get; set; }

		int Read();

		void Close();
	}
}

/*
 * Method info tied to an ApiImplServiceInfo, which ImplService exposes through a cast.
 */
using System;

using Push.Api2.Core;

namespace Push.Api2.Server
{
	[Serializable()]
	public class ApiImplMethodInfo : ApiMethodInfo
	{
		public ApiImplMethodInfo(ApiImplServiceInfo service, ApiMethodInfo info)
			: base(service, info)
		{
		}

		/// <summary>
		/// The as cast yields null if Service is not an ApiImplServiceInfo.
		/// </summary>
		public ApiImplServiceInfo ImplService => this.Service as ApiImplServiceInfo;
	}
}

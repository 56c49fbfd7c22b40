/*
 * Service description for a type that must carry both the base service metadata and an
 * ApiImplAttribute. CreateBy runs the base analysis first and then copies the attribute's class
 * and implementation names. It then wraps each base method in an ApiImplMethodInfo that points
 * back to this service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Push.Core;
using Push.Data;
using Push.Utils;
using Push.Api2.Core;

namespace Push.Api2.Server
{
	[Serializable()]
	public class ApiImplServiceInfo : ApiServiceInfo
	{
		public ApiImplServiceInfo(Type srvType) : base(srvType)
		{
		}

		protected override void CreateBy(Type srvType)
		{
			base.CreateBy(srvType);
			// A type without ApiImplAttribute is rejected with a WarnException before any
			// implementation data is set.
			if (!Reflections.IsDefined<ApiImplAttribute>(srvType))
				throw new WarnException(1120009, string.Format(R.G(112009002, ""), srvType.Name));

			var impl = Reflections.GetAttribute<ApiImplAttribute>(srvType);
			this.ClassName = impl.ClassName;
			this.ImplName = impl.ImplName;

			List<ApiImplMethodInfo> listMethods = new List<ApiImplMethodInfo>();
			// Methods is read only after base.CreateBy, so the wrapped list mirrors whatever the
			// base analysis produced.
			foreach (ApiMethodInfo info in this.Methods)
			{
				listMethods.Add(new ApiImplMethodInfo(this, info));
			}
			this.ImplMethods = new NamedFixedCollection<ApiImplMethodInfo>(listMethods.ToArray());
		}

		public string ClassName { get; private set; }
		public string ImplName { get; private set; }
		public NamedFixedCollection<ApiImplMethodInfo> ImplMethods { get; private set; }
	}
}

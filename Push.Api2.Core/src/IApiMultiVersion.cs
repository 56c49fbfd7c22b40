/*
 * Contract for adapting calls across API versions: given a version string and a method, the Params
 * methods take value and parameter collections, and the Result methods map a result object or
 * report the lower-version result type.
 */
using System;

namespace Push.Api2.Core
{
	public interface IApiMultiVersion
	{
		void ToLowParams(string apiVersion, ApiMethodInfo info, ApiValueCollection apiValues, ApiParameterCollection apiParameters);

		object ToHighResult(string apiVersion, ApiMethodInfo info, object result);

		Type GetLowResultType(string apiVersion, ApiMethodInfo info);

		void ToHighParams(string apiVersion, ApiMethodInfo info, ApiValueCollection apiValues, ApiParameterCollection apiParameters);

		object ToLowResult(string apiVersion, ApiMethodInfo info, object result);
	}
}

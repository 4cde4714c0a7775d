/*
 * Wraps a typed response payload with its error object, and gives empty request and response
 * bodies for calls with no data.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Interfaces.Api;

namespace WellbeingMobile.Core.Models.Cloud
{
	public class WebResponse<T> where T : class, IResponseData
	{
		public T Data { get; set; }
		public ErrorResponse ErrorResponse { get; set; }
	}

	public class Empty : IRequestData, IResponseData
	{

	}

	public class EmptyList : List<Empty>, IRequestData, IResponseData
	{

	}
}

/*
 * Requests a resource from the social Graph URL over HTTP and hands the parsed JSON response to a
 * callback.
 */
using System;
using _root;
using flash.external;
using engine.core;
using flash.utils;
using engine.network;
using PlayScript;

namespace engine.social
{
	#pragma warning disable 109

	public class RxFacebook : _root.Object
	{
		public RxFacebook()
		{
		}
		
		public static void Call(string resource, Delegate callback)
		{
			RxHTTPRequest.Request(RxSocial.instance.GetGraphURL(), resource, (string)null, (ByteArray)null, (Action<RxHTTPRequest>)((RxHTTPRequest request) => 
			{
				object parsedResult = null;
				// Only a 200 response with a body gets parsed. Any other status, a null request or
				// JSON that fails to parse leaves the result null.
				if (request != null && request.httpStatus == 200u && request.response != null)
				{
					IDataInput responseData = request.response;
					if (responseData != null)
					{
						string responseStr = responseData.readUTFBytes(responseData.bytesAvailable);
						try
						{
							parsedResult = _root.JSON.parse(responseStr, null);
						}
						catch (Exception)
						{
						}
					}
				}
				if (callback != null)
				{
					// Whenever a callback is given, it is invoked with two arguments: the parsed
					// object or null, and a null second argument. This means it runs even when the
					// request failed.
					callback.DynamicInvoke(parsedResult, null);
				}
				return ;
			}
			));
		}
	}
}

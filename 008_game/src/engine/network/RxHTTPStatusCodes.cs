/*
 * Named integer HTTP status codes that are compared against request results, such as the CREATED
 * check in bug submission, with 0 for unknown errors.
 */
using _root;

namespace engine.network
{
	public class RxHTTPStatusCodes : Object
	{
		public const int UNKNOWN_ERROR = 0;
		public const int OK = 200;
		public const int CREATED = 201;
		public const int BAD_REQUEST = 400;
		public const int UNAUTHORIZED = 401;
		public const int FORBIDDEN = 403;
		public const int NOT_FOUND = 404;
		public const int INTERNAL_SERVER_ERROR = 500;
		public const int NOT_IMPLEMENTED = 501;
		public const int BAD_GATEWAY = 502;
		public const int SERVICE_UNAVAILABLE = 503;
	}
}

// Stand-in for Org.Apache.Http.Client.IHttpClient of Mono.Android (org.apache.http.client.HttpClient);
// the Odnoklassniki binding only names it as a field type.
using Android.Runtime;

namespace Org.Apache.Http.Client
{
	[Register ("org/apache/http/client/HttpClient")]
	public interface IHttpClient : IJavaObject
	{
	}
}

// Stand-in for Xamarin.Facebook.Model.IGraphUser of the Facebook SDK (Xamarin binding): a Graph user.
namespace Xamarin.Facebook.Model
{
	public interface IGraphUser : Android.Runtime.IJavaObject
	{
		string Id { get; }
		string Name { get; }
	}
}

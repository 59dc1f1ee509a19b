using Xunit;

namespace Elrato.Tests.PlayScript
{
	public class ObjectTests
	{
		// An object is true as a condition: RxAccountManagerMobile.Login (the sign-in pod's sign-in) tests the device's
		// credentials with if (deviceCredentials), a dynamic Object.
		[Fact]
		public void AnObject_IsTrueAsACondition()
		{
			dynamic credentials = new _root.Object();
			bool taken = false;
			if (credentials)
				taken = true;
			Assert.True(taken);
		}
	}
}

using Xunit;

namespace Elrato.Tests.PlayScript
{
	public class ObjectTests
	{
		// ActionScript turns a null property name into "null": RxAccountManagerMobile.Logout clears the current account
		// with SetAccount(m_currentAccountType, null) also when no account is current (after gameLaunch fails), through
		// a dynamic index on its accounts Object.
		[Fact]
		public void NullPropertyName_IsTheName_null()
		{
			dynamic accounts = new _root.Object();
			string noAccount = null;
			accounts[noAccount] = "device";
			Assert.Equal("device", accounts["null"]);
			accounts[noAccount] = null;
			Assert.Null(accounts[noAccount]);
		}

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

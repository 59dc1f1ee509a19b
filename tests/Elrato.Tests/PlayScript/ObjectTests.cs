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
	}
}

using UnityEngine;
using Velrono;
using Velrono.Unity.Utils;
using Xunit;

namespace Zalriro.Tests {
	public class WebApiTests {
		public WebApiTests() {
			Engine.Reset();
			new GameObject("gv").AddComponent<gv>();
		}

		static LoginResponse login(string device) {
			SystemInfo.deviceUniqueIdentifier = device;
			LoginResponse response = Support.Await(WebAPI.login(""));
			UniqueComponent<gv>.Instance.SessionId = response.SessionId;
			return response;
		}

		[Fact]
		public void LaunchAndLoginKeepThePlayerOfADevice() {
			using (new Server()) {
				Assert.Equal(ErrorCode.SUCCEED, Support.Await(WebAPI.launch("2017.1", "Android")).ResultCode);
				LoginResponse first = login("device-a");
				Assert.Equal("", first.MyData.Name);
				Assert.Equal(1, first.TutorialStep);
				Assert.Equal("Mio", Support.Await(WebAPI.editUserName("Mio")).ReplacedName);

				LoginResponse again = login("device-a");
				Assert.Equal(first.MyData.Id, again.MyData.Id);
				Assert.Equal("Mio", again.MyData.Name);
				Assert.NotEqual(first.SessionId, again.SessionId);
				Assert.NotEqual(first.MyData.Id, login("device-b").MyData.Id);
			}
		}

		[Fact]
		public void ARefusedCallSurfacesAsItsErrorCode() {
			using (new Server("--supported", "9.9")) {
				Assert.Equal(ErrorCode.Need_Application_Update, Assert.ThrowsAny<VelronoException>(() => Support.Await(WebAPI.launch("2017.1", "Android"))).Code);
				login("device-a");
				Assert.Equal(ErrorCode.Not_Found_Serial_Code, Assert.ThrowsAny<VelronoException>(() => Support.Await(WebAPI.completeRewardCode("NO-SUCH-CODE"))).Code);
				UniqueComponent<gv>.Instance.SessionId = "stale";
				Assert.Equal(ErrorCode.Session_Timeout, Assert.ThrowsAny<VelronoException>(() => Support.Await(WebAPI.editUserName("Mio"))).Code);
			}
		}

		[Fact]
		public void ACallToNoServerIsANetworkFailure() {
			GameConfig.Game_Server_Url = "http://127.0.0.1:" + Support.FreePort() + "/api";
			Assert.Equal(ErrorCode.Network_Connection_Failed, Assert.ThrowsAny<VelronoException>(() => Support.Await(WebAPI.launch("2017.1", "Android"))).Code);
		}
	}
}

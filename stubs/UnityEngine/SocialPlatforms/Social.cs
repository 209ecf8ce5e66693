// Stand-in for UnityEngine's Social and UnityEngine.SocialPlatforms (Unity engine, not available
// here): a platform where the local user is not signed in and authentication fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		string id { get; }
		bool authenticated { get; }
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
	}

	class LocalUser : ILocalUser {
		public string id => "0";
		public bool authenticated => false;
	}

	class SignedOutPlatform : ISocialPlatform {
		public ILocalUser localUser { get; } = new LocalUser();

		public void Authenticate(ILocalUser user, Action<bool> callback) {
			callback(false);
		}
	}
}

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active { get; } = new SignedOutPlatform();
		public static ILocalUser localUser => Active.localUser;
	}
}

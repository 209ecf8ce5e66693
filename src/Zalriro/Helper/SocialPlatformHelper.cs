/*
 * Wraps authentication through Unity's Social API in UniRx observables. getUser returns the local
 * user directly when it is already authenticated and otherwise runs login, which calls
 * Authenticate and emits the user or fails with SocialPlatformLoginFailedException. A failed login
 * sets a shared static flag, after which every later login errors at once without calling
 * Authenticate again. getSocialPlatformId emits an empty string and touches neither path.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UniRx;

namespace Zalriro.Helper
{
	/// <summary>
	/// SocialPlatform※現在はGooglePlayGamesServiceのみ
	/// SocialPlatformのログインに失敗した時の例外の通知を行う
	/// </summary>
	public static class SocialPlatformHelper
	{
		/// <summary>
		/// Nothing in this class clears the flag, so after the first failure all later logins fail
		/// immediately.
		/// </summary>
		private static bool IsLoginFailed = false;

		public static IObservable<string> getSocialPlatformId () {
			return Observable.Return("");
		}

		/// <summary>
		/// SocialPlatformにログインし、結果を非同期で送信
		/// </summary>
		/// <returns>ログインしたユーザー情報</returns>
		static IObservable<ILocalUser> login() {
			return Observable.Create<ILocalUser>(observer => {
				if (!IsLoginFailed) {
					// The observer gets OnNext and OnCompleted, or OnError, only when the
					// Authenticate callback fires.
					Social.Active.Authenticate (Social.Active.localUser, (bool success) => {
						if (success) {	// ログイン成功
							Debug.Log (string.Format ("[Social Platform] Logged In. UserId:{0}", Social.localUser.id));
							observer.OnNext (Social.localUser);
							observer.OnCompleted ();
						} else {	// ログイン失敗
							Debug.Log ("[Social Platform] Failed Login.");
							IsLoginFailed = true;
							observer.OnError (new SocialPlatformLoginFailedException());
						}
					});
				} else {
					Debug.Log ("[Social Platform] Failed Login.");
					observer.OnError (new SocialPlatformLoginFailedException());
				}
				// The disposable does nothing, so unsubscribing does not cancel an Authenticate
				// call already in progress.
				return Disposable.Create(() => {});
			});
		}

		/// <summary>
		/// ローカルユーザーが認証済みかチェック。
		/// 認証済み：ローカルユーザ情報を送信
		/// 認証されていない：ログイン処理を非同期に実行した結果を送信
		/// </summary>
		/// <returns>ローカルユーザー情報</returns>
		static IObservable<ILocalUser> getUser () {
			// Defer moves the authenticated check to subscription time, so each subscriber sees
			// the state at that moment.
			return Observable.Defer(() => {
				if (Social.localUser.authenticated) {
					return Observable.Return(Social.localUser);
				} else {
					return login();
				}
			});
		}

		public class SocialPlatformLoginFailedException : Exception {
			public SocialPlatformLoginFailedException() : base("SocialPlatformへのログインに失敗") {}
		}
	}
}

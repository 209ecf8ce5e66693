/*
 * Supplies build-target name constants and the running engine's major.minor version.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Velrono.Unity.Utils {

	public class UnityUtils {
		public const string Target_iOS		= "iOS";
		public const string Target_Android	= "Android";
		public const string Target_WP8Player = "WP8Player";
		public const string Target_Unknown	= "Unknown";

		public UnityUtils() {
		}

		public static Version Version {
			get {
				// Takes the first digits.digits run in Application.unityVersion, so 2019.4.1f1
				// becomes Version 2019.4 and the patch part is dropped.
				var regex = new Regex(@"[0-9]+\.[0-9]+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				var match = regex.Match(Application.unityVersion);
				return new Version(match.Value);
			}
		}


		// ビルドターゲットの名称を取得する
		public static string ActiveTargetName {
			get {
				return UnityUtils.Target_Android;
            }
        }


    }


}

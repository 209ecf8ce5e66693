/*
 * Defines the project's folder names and derives editor-side paths from them, including an asset
 * bundle folder name per platform and per engine version. Game paths sit under the Assets folder
 * joined with @ plus GameConfig.Bundle, while asset bundles live under AssetBundles one level
 * above the working directory.
 */
using Velrono.Extensions;
using Velrono.Unity.Cryptography;
using Velrono.Unity.Utils;
using System;

namespace Velrono.Unity {

	public class UnityEnv {

		public const string Assets = "Assets";
		public const string Editor = "Editor";
		public const string Graphics = "Graphics";
		public const string Resources = "Resources";
		public const string Scenes = "Scenes";
		public const string Scripts = "Scripts";
		public const string AssetBundles = "AssetBundles";

		public UnityEnv() {
		}

		public static string UnityEditorRootDirectoryPath {
			get {
				return Assets;
			}
		}
		
		public static string GameRootDirectoryPath {
			get {
				return PathExtensions.Combine(UnityEditorRootDirectoryPath, "@" + GameConfig.Bundle);
			}
		}
		
		public static string AssetsDirectoryPath {
			get {
				return PathExtensions.Combine(GameRootDirectoryPath, Assets);
			}
		}
		
		public static string ScriptsDirectoryPath {
			get {
				return PathExtensions.Combine(GameRootDirectoryPath, Scripts);
			}
		}

		public static string AssetBundlesDirectoryPath {
			get {
				return PathExtensions.Combine("..", AssetBundles);
			}
		}

		public static string AssetBundleDirectoryName {
			get {
				return getAssetBundleDirectoryName(UnityUtils.ActiveTargetName);
			}
		}

		public static string getAssetBundleDirectoryName(string target) {
			var version = UnityUtils.Version;
			// Only the major and minor engine versions enter the key. For bundle Game, target
			// Android and Unity 2019.4.1, the md5 input is Game_Unity_Android_2019_4, which every
			// 2019.4 patch release shares.
			return Cipher.md5(GameConfig.Bundle + "_Unity_" + target + "_" + version.Major + "_" + version.Minor);
		}

		public static string AssetBundleDirectoryPath {
			get {
				return PathExtensions.Combine(AssetBundlesDirectoryPath, AssetBundleDirectoryName);
			}
		}


	}


}

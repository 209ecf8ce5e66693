/*
 * Resolves paths under Unity's streaming-assets and persistent-data folders and wraps simple file
 * and directory operations. The file helpers take paths relative to persistentDataPath, while the
 * directory helpers use the path exactly as given.
 */
using Velrono.Extensions;
using System;
using System.IO;
using UnityEngine;

namespace Velrono.Unity {

	public class FileSystem {

		public FileSystem() {
		}

//-----------------------------------------------------------------------------
// path
//-----------------------------------------------------------------------------

		public static string getAssetPath(string path) {
			return PathExtensions.Combine(Application.streamingAssetsPath, path);
		}

		public static string getDataPath(string path) {
			return PathExtensions.Combine(Application.persistentDataPath, path);
		}

//-----------------------------------------------------------------------------
// file
//-----------------------------------------------------------------------------

		public static bool exists(string path) {
			return File.Exists(getDataPath(path));
		}

		/// <summary>
		/// Returns true even when the file never existed, since File.Delete does not throw for a
		/// missing file. False means an exception such as an I/O or permission error was swallowed.
		/// </summary>
		public static bool delete(string path) {
			try {
				File.Delete(getDataPath(path));
				return true;
			}
			catch (Exception) {
				return false;
			}
		}

		public static void createDirectoryIfNotExists(string path) {
			if (!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
		}

		public static void deleteDirectoryIfExists(string path, bool recursive = true) {
			if (Directory.Exists(path)) {
				Directory.Delete(path, recursive);
			}
		}


	}


}

using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace BridaFen.Storage {
	/// <summary>
	/// File access for the game. The "Auto" methods take a path relative to the application's persistent
	/// data folder, and creating a file also creates its folders. The Async methods run on the WorkQueue,
	/// one after another in the order they were asked for.
	/// </summary>
	public static class FileStorage {
		/// <summary>
		/// URL of the StreamingAssets folder, ready to be read with WWW.
		/// </summary>
		public static string StreamingPath {
			get { return "file://" + Application.streamingAssetsPath; }
		}

		/// <summary>
		/// The last part of a path or URL, as "b.png" for "http://host/a/b.png".
		/// </summary>
		public static string GetFilename(string path) {
			return Path.GetFileName(path);
		}

		public static bool CheckAutoFile(string path) {
			return File.Exists(autoPath(path));
		}

		public static string ReadAutoString(string path) {
			return File.ReadAllText(autoPath(path), Encoding.UTF8);
		}

		public static void WriteAutoFile(string path, string data) {
			string fullPath = createAutoPath(path);
			File.WriteAllText(fullPath, data, Encoding.UTF8);
		}

		/// <summary>
		/// Appends the text; with newLine the line is ended after it, so the next text starts a new line.
		/// </summary>
		public static void AppendAutoFile(string path, string data, bool newLine) {
			string fullPath = createAutoPath(path);
			File.AppendAllText(fullPath, newLine ? data + Environment.NewLine : data, Encoding.UTF8);
		}

		public static void AppendAutoFileAsync(string path, string data, bool newLine) {
			WorkQueue.Do(() => AppendAutoFile(path, data, newLine));
		}

		/// <summary>
		/// Writes the text gzip-compressed on the WorkQueue.
		/// </summary>
		public static void WriteAutoFileCompressedAsync(string path, string data) {
			WorkQueue.Do(() => {
				string fullPath = createAutoPath(path);
				using (FileStream file = File.Create(fullPath))
				using (GZipStream zip = new GZipStream(file, CompressionMode.Compress)) {
					byte[] bytes = Encoding.UTF8.GetBytes(data);
					zip.Write(bytes, 0, bytes.Length);
				}
			});
		}

		/// <summary>
		/// Reads a file written by WriteAutoFileCompressedAsync. A file that is not gzip data gives null.
		/// </summary>
		public static string ReadAutoStringCompressed(string path) {
			try {
				using (FileStream file = File.OpenRead(autoPath(path)))
				using (GZipStream zip = new GZipStream(file, CompressionMode.Decompress))
				using (StreamReader reader = new StreamReader(zip, Encoding.UTF8)) {
					return reader.ReadToEnd();
				}
			} catch (InvalidDataException e) {
				Log.WarningNoTrace(">>>FileStorage.ReadAutoStringCompressed:: {0} is not compressed data: {1}", path, e.Message);
				return null;
			}
		}

		public static void DeleteFileAuto(string path) {
			string fullPath = autoPath(path);
			if (File.Exists(fullPath)) {
				File.Delete(fullPath);
			}
		}

		static string autoPath(string path) {
			return Path.Combine(Application.persistentDataPath, path);
		}

		static string createAutoPath(string path) {
			string fullPath = autoPath(path);
			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
			return fullPath;
		}
	}
}

/*
 * Static helpers over System.IO that catch every exception and return false, so callers learn only
 * whether a step worked, not why it failed. Folder and file names are joined with Path.Combine.
 * The private constructor prevents instances.
 */
using UnityEngine;
using System;
using System.IO;

namespace RalveTor.CCDataHandling {
	public sealed class CCWriteDataManager {
		private CCWriteDataManager() {
			
		}
		
		private static string Format(string directory, string fileName) {
			return Path.Combine(directory, fileName);
		}
		
		/// <summary>
		/// With alsoCreateDirectory, a missing folder is created along with any missing parent
		/// folders, and the result of that creation is returned.
		/// </summary>
		public static bool DirectoryExists(string directory, bool alsoCreateDirectory) {
			try {
				bool exists = Directory.Exists(directory);
				
				if(!exists && alsoCreateDirectory) {
					exists = CreateDirectory(directory);
				}
				
				return exists;
			} catch (Exception) {
				return false;
			}
		}
		
		public static bool FileExists(string directory, string fileName) {
			try {
				string outputFile = Format(directory, fileName);
				bool exists = File.Exists(outputFile);
				return exists;
			} catch (Exception) {
				return false;
			}
		}

		public static bool FileExists(string directoryFileName) {
			try {
				bool exists = File.Exists(directoryFileName);
				return exists;
			} catch (Exception) {
				return false;
			}
		}

		public static bool CreateDirectory(string directory) {
			try {
				Directory.CreateDirectory(directory);
				return true;
			} catch (Exception) {
				return false;
			}
		}
		
		/// <summary>
		/// Replaces an existing file. A missing parent folder is not created, so the write fails
		/// and returns false.
		/// </summary>
		public static bool WriteToPath(string directory, string fileName, byte[] bytes) {
			try {
				string outputFile = Format(directory, fileName);
				File.WriteAllBytes(outputFile, bytes);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static bool WriteToPath(string directory, string fileName, string contents) {
			try {
				string outputFile = Format(directory, fileName);
				File.WriteAllText(outputFile, contents);
				return true;
			} catch (Exception) {
				return false;
			}
		}	
	}
}

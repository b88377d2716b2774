/*
 * Reads a message's metadata JSON files (message, bundles, Lua scripts, markers) from a local
 * folder with MiniJSON. For each entry it decides whether a new download is needed by comparing
 * the entry's JSON Version with a ".Version" file stored beside the local copy. The message loader
 * also writes its own version file; the other loaders only read theirs. LoadMarkerMetadataJSON
 * takes the message's metadataUpdated flag, so a changed message marks every marker that has
 * properties for download. All members are static, and DownloadProgress forwards download progress
 * to the static downloadFunction hook.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using RalveTor;
using RalveTor.CCObjects;
using System.Linq;

namespace RalveTor.CCDataHandling {
public class CCLoadDataManager : MonoBehaviour {
	#region progress_variables
	public static float currentProgressPercetnage = 0;
	public delegate void ProgressFunction(float progress, string url);
	/// <summary>
	/// Hook for progress reports; DownloadProgress calls it only when it has been set.
	/// </summary>
	public static ProgressFunction downloadFunction;
	#endregion

	#region datasets
	private static Vuforia.ObjectTracker ObjectTracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();

	#endregion

	#region JSON

	#region message
	/// <summary>
	/// Reads "&lt;metadataName&gt;Message.json" from metadataPath, e.g. "Shop" gives
	/// "ShopMessage.json" with the version file "ShopMessage.Version". A missing "Message",
	/// "QcarName" or "Version" key throws KeyNotFoundException from the dictionary indexer.
	/// </summary>
	public static CCMessageMetadata LoadMessageMetadataJSON(string metadataName, string metadataPath) {
		CCMessageMetadata metadata = new CCMessageMetadata();
		#region variables
		string ccMetadataVersion;
		#endregion
		// read json
		string filePath = Path.Combine(metadataPath, metadataName + "Message.json");
		string jsonData = File.ReadAllText(filePath);
		string versionFilePath = filePath.Replace(".json", ".Version");

		// load json
		var messageData = (Dictionary<string, object>)Json.Deserialize(jsonData);
		var cc_messageData = (Dictionary<string, object>)messageData["Message"];

		// root
		metadata.qcarDownloadName = Convert.ToString(cc_messageData["QcarName"]);
		ccMetadataVersion = Convert.ToString(cc_messageData["Version"]);

		/* on true, download related assets/marker metadata */
		if (File.Exists(versionFilePath)) {
			string existingVersion = File.ReadAllText(versionFilePath);
			// Equal versions are not newer: a stored "1.2" with a JSON "1.2" leaves
			// metadataUpdated false, while a JSON "1.3" sets it.
			if (CheckIfNewVersionIsNewer(existingVersion, ccMetadataVersion)) {
				metadata.metadataUpdated = true;				
			}
		} else {
			metadata.metadataUpdated = true;
		}

		if (metadata.metadataUpdated) {
			// The new version is stored at once, so a second call with the same JSON finds it and
			// returns metadataUpdated false.
			File.WriteAllText (versionFilePath, ccMetadataVersion);
		}

		return metadata;
	}
	#endregion

	#region bundles
	/// <summary>
	/// Each entry's BundleName gets the suffix "android", e.g. "cup" becomes "cupandroid". That
	/// name is both the dictionary key and the name of the version file under
	/// metadataPath/assetBundles. updated is true when that file is missing or the JSON version is
	/// newer. Two entries with the same name make Dictionary.Add throw ArgumentException.
	/// </summary>
	public static Dictionary<string, CCBundleMetadata> LoadBundleMetadataJSON(string metadataName, string metadataPath) {
		var metadataDictionary = new Dictionary<string, CCBundleMetadata> ();
		#region variables
		string filePath = Path.Combine(metadataPath, metadataName + "Bundles.json");
		#endregion

		// read json
		string jsonData = File.ReadAllText(filePath);

		Debug.Log ("DEBUG: jsonData: " + jsonData);

		// load json
		var messageData = (Dictionary<string, object>)Json.Deserialize(jsonData);
		var cc_bundleData = (IList)messageData["Bundles"];

		for (var i = 0; i < cc_bundleData.Count; i++) {
			var metadata = new CCBundleMetadata();
			var json = (Dictionary<string, object>)cc_bundleData[i];

			metadata.downloadName = Convert.ToString(json["BundleName"]);

			metadata.downloadName = metadata.downloadName + "android";

			metadata.version = Convert.ToString(json["Version"]);
			string existingBundleVersionFilePath = Path.Combine (Path.Combine (metadataPath, "assetBundles"), metadata.downloadName + ".Version");

			if (File.Exists (existingBundleVersionFilePath)) {
				string existingVersion = File.ReadAllText (existingBundleVersionFilePath);
				if (CheckIfNewVersionIsNewer (existingVersion, metadata.version)) {
					metadata.updated = true;
				}
			} else {
				metadata.updated = true;
			}

			metadataDictionary.Add(metadata.downloadName, metadata);
		}

		return metadataDictionary;
	}
	#endregion

	#region luaScripts
	/// <summary>
	/// Works like LoadBundleMetadataJSON but adds no suffix, looks for version files under
	/// "luaFiles" and also reads each script's Parent name.
	/// </summary>
	public static Dictionary<string, CCLuaMetadata> LoadLuaMetadataJSON(string metadataName, string metadataPath) {
		var metadataDictionary = new Dictionary<string, CCLuaMetadata> ();
		#region variables
		string filePath = Path.Combine(metadataPath, metadataName + "Lua.json");
		#endregion

		// read json
		string jsonData = File.ReadAllText(filePath);

		// load json
		var messageData = (Dictionary<string, object>)Json.Deserialize(jsonData);
		var cc_luaData = (IList)messageData["LuaFiles"];

		for (var i = 0; i < cc_luaData.Count; i++) {
			var metadata = new CCLuaMetadata();
			var json = (Dictionary<string, object>)cc_luaData[i];

			metadata.downloadName = Convert.ToString(json["ScriptName"]);
			metadata.parentGameObjectName = Convert.ToString(json["Parent"]);
			metadata.version = Convert.ToString(json["Version"]);
			string existingLuaVersionFilePath = Path.Combine (Path.Combine (metadataPath, "luaFiles"), metadata.downloadName + ".Version");

			if (File.Exists (existingLuaVersionFilePath)) {
				string existingVersion = File.ReadAllText (existingLuaVersionFilePath);
				if (CheckIfNewVersionIsNewer (existingVersion, metadata.version)) {
					metadata.updated = true;
				}
			} else {
				Debug.Log ("DEBUG: existing lua metadata version file not found");
				metadata.updated = true;
			}

			metadataDictionary.Add(metadata.downloadName, metadata);
		}

		return metadataDictionary;
	}
	#endregion

	#region markers
	/// <summary>
	/// Every top-level key of a marker entry is optional and checked with Contains, so absent keys
	/// leave the CCMarkerMetadata defaults. Present MarkerProperties must contain a Version.
	/// Entries are keyed by markerName, so a second entry without MarkerName reuses the default
	/// name and makes Add throw ArgumentException.
	/// </summary>
	public static Dictionary<string, CCMarkerMetadata> LoadMarkerMetadataJSON(bool messageMetadataUpdated, string metadataName, string metadataPath) {
		var metadataDictionary = new Dictionary<string, CCMarkerMetadata> ();
		#region variables
		string filePath = Path.Combine(metadataPath, metadataName + "Markers.json");
		#endregion
		// read json
		string jsonData = File.ReadAllText(filePath);
		Debug.Log ("DEBUG: jsonData: " + jsonData);
		// load json
		var messageData = (Dictionary<string, object>)Json.Deserialize(jsonData);
		var cc_markerData = (IList)messageData["Markers"];

		for (var i = 0; i < cc_markerData.Count; i++) {
			var metadata = new CCMarkerMetadata();
			var full_json = (IDictionary)cc_markerData[i];

			if (full_json.Contains ("Id")) {
				Debug.Log ("DEBUG: markerdata[" + i + "] Id: " + full_json ["Id"]);
				metadata.id = Convert.ToInt32(full_json["Id"]);
			}			

			if (full_json.Contains ("MarkerName")) {
				Debug.Log ("DEBUG: markerdata[" + i + "] MarkerName: " + full_json ["MarkerName"]);
				metadata.markerName = Convert.ToString (full_json ["MarkerName"]);				
			}

			if (full_json.Contains ("MarkerProperties")) {
				//parse properties with special case
				var markerProperties = (IDictionary)full_json ["MarkerProperties"];
				// Uses the markerName parsed above, so MarkerName has to be read before
				// MarkerProperties; "poster" gives metadataPath/poster/poster.Version.
				string existingMarkerVersionFilePath = Path.Combine (Path.Combine (metadataPath, metadata.markerName), metadata.markerName + ".Version");
				string newMarkerVersion = Convert.ToString(markerProperties["Version"]);
				string existingMarkerVersion = string.Empty;
				if (File.Exists (existingMarkerVersionFilePath)) {					
					existingMarkerVersion = File.ReadAllText (existingMarkerVersionFilePath);
					// A changed message forces a download even when the marker's versions match.
					if (messageMetadataUpdated || CheckIfNewVersionIsNewer (existingMarkerVersion, newMarkerVersion)) {
						metadata.markerNeedDownload = true;
					}
				} else {
					metadata.markerNeedDownload = true;
				}

				// Example: with "2.0" stored, a JSON "1.5" is not newer and the message is
				// unchanged, so markerVersion keeps "2.0".
				if (metadata.markerNeedDownload) {
					metadata.markerVersion = newMarkerVersion;
				} else {
					metadata.markerVersion = existingMarkerVersion;
				}
									
				if (markerProperties.Contains ("Position")) {
					metadata.markerPosition = LoadVector3Data (markerProperties, "Position");
				}

				if (markerProperties.Contains ("Rotation")) {
					metadata.markerRotation = LoadVector3Data (markerProperties, "Rotation");
				}

				if (markerProperties.Contains ("Scaling")) {
					metadata.markerScale = LoadVector3Data (markerProperties, "Scaling");
				}

				if (markerProperties.Contains ("TrackableHandlerName")) {
					metadata.trackableHandlerName = Convert.ToString (markerProperties ["TrackableHandlerName"]);
				}
			}

			if (full_json.Contains ("Type")) {
				// Enum.Parse matches names case-sensitively and throws ArgumentException for a
				// name that is not in CCMarkerType.
				metadata.type = (CCMarkerType)Enum.Parse (typeof(CCMarkerType), Convert.ToString(full_json["Type"]));
			}

			if (full_json.Contains ("BundleName")) {
				var assetBundleName = Convert.ToString (full_json ["BundleName"]);

				// Gets the same "android" suffix as the keys built by LoadBundleMetadataJSON, so
				// it can look up that dictionary.
				metadata.bundleName = assetBundleName + "android";
			}

			if (full_json.Contains ("MarkerObjectName")) {
				
				metadata.markerObjectName = Convert.ToString (full_json ["MarkerObjectName"]);
			}

			if (full_json.Contains ("MarkerObjectProperties")) {
				Debug.Log ("DEBUG: markerdata[" + i + "] MarkerObjectProperties: " + full_json["MarkerObjectProperties"]);
				var markerObjectProperties = (IDictionary)full_json ["MarkerObjectProperties"];
				if (markerObjectProperties.Contains ("Position")) {
					metadata.markerObjectPosition = LoadVector3Data (markerObjectProperties, "Position");
				}

				if (markerObjectProperties.Contains ("Rotation")) {
					metadata.markerObjectRotation = LoadVector3Data (markerObjectProperties, "Rotation");
				}

				if (markerObjectProperties.Contains ("Scaling")) {
					metadata.markerObjectScale = LoadVector3Data (markerObjectProperties, "Scaling");
				}

				if (markerObjectProperties.Contains ("MaterialName")) {
					Debug.Log ("DEBUG: markerdata[" + i + "] MaterialName: " + markerObjectProperties["MaterialName"]);
					metadata.markerObjectMaterialName = Convert.ToString (markerObjectProperties ["MaterialName"]);
				}

				if (markerObjectProperties.Contains ("ShaderName")) {
					Debug.Log ("DEBUG: markerdata[" + i + "] ShaderName: " + markerObjectProperties["ShaderName"]);
					metadata.markerObjectShaderName = Convert.ToString (markerObjectProperties ["ShaderName"]);
				}	
			}

			if (full_json.Contains ("Other")) {
				metadata.other = Convert.ToString (full_json ["Other"]);
			}

			if (full_json.Contains ("Components")) {
				// Kept as the raw list MiniJSON produced; it is not parsed here.
				metadata.components = (IList) full_json ["Components"];
			}

			//add to metadata
			metadataDictionary.Add (metadata.markerName, metadata);
		}

		return metadataDictionary;
	}
	#endregion

	#endregion //JSON

	#region vuforia datasets
	
	/// <summary>
	/// Returns the full paths of the .xml files directly inside dataSetPath; subfolders are not
	/// searched, and Directory.GetFiles throws if the folder does not exist.
	/// </summary>
	public static List<string> RetrieveDataSets(string dataSetPath){
		// .xml only
		var filesPath = Directory .GetFiles(dataSetPath, "*.xml");
		var files = filesPath.ToList ();

		return files;
	}

	public static Dictionary<string, bool> LoadMarkerDataSet(string dataSetPath) {
		Debug.Log(dataSetPath);
		
		Dictionary<string, bool> markerUpdates = new Dictionary<string, bool>();
		
		var filesPath = Directory .GetFiles(dataSetPath, "*.xml");
		
		return markerUpdates;
	}
	#endregion

	#region metadata
	
	/// <summary>
	/// Same as RetrieveDataSets, but for .json files.
	/// </summary>
	public static List<string> RetrieveMetadatas(string metadataPath) {
		// .json only
		var filesPath = Directory.GetFiles(metadataPath, "*.json");
		var files = filesPath.ToList();

		return files;
	}	
	#endregion
	
	#region version-checker
	/// <summary>
	/// A version without a dot gets ".0", so "2" compares as "2.0". Only as many parts as the
	/// shorter version has are compared. An existing "1.2.3" against a new "1.3" compares 1=1, then
	/// 3&gt;2, giving true. An existing "1.2" against a new "1.2.1" finds two equal parts, giving
	/// false. Non-numeric parts make Convert.ToInt32 throw FormatException.
	/// </summary>
	private static bool CheckIfNewVersionIsNewer(string existingVersionIn, string newVersionIn) {
		var existingDots = existingVersionIn.Count(dot => dot.Equals('.'));
		var newDots = newVersionIn.Count(dot => dot.Equals('.'));
		var existingVersion = existingVersionIn;
		var newVersion = newVersionIn;
		if (existingDots == 0) {
			existingVersion = existingVersion + ".0";
			existingDots = 1;
		}
		if (newDots == 0) {
			newVersion = newVersion + ".0";
			newDots = 1;
		}
		var existingVersions = existingVersion.Split('.');
		var newVersions = newVersion.Split('.');
		// Every branch passes the part count of the shorter version, so GenericVersionChecker
		// never indexes past either array.
		if(existingDots == newDots) {
			return GenericVersionChecker(existingDots + 1, newVersions, existingVersions);
		} else if (existingDots > newDots) {
			return GenericVersionChecker(newDots + 1, newVersions, existingVersions);
		} else {
			return GenericVersionChecker(existingDots + 1, newVersions, existingVersions);
		}
	}
	
	/// <summary>
	/// Compares part by part and stops at the first part that differs: "1.5" against an existing
	/// "2.0" is not newer, "2.1" is.
	/// </summary>
	private static bool GenericVersionChecker(int loopCount, string[] compareNewerVersions, string[] compareOlderVersions){
		for (int j = 0; j < loopCount; j++) {
			if(Convert.ToInt32 (compareNewerVersions[j]) > Convert.ToInt32 (compareOlderVersions[j])) {
				return true;
			}
			if(Convert.ToInt32 (compareNewerVersions[j]) < Convert.ToInt32 (compareOlderVersions[j])) {
				return false;
			}
		}
		return false;
	}
	#endregion
	
	#region file-system
	/// <summary>
	/// Example: "/data/sets/shop.xml" with ".xml" starts after the last separator and takes the
	/// length up to ".xml", giving "shop". If the extension is absent, the length is negative and
	/// Substring throws ArgumentOutOfRangeException.
	/// </summary>
	private static string GetAssetName(string assetPathName, string extension) {
		var slash = assetPathName.LastIndexOf(Path.DirectorySeparatorChar) + 1;
		var dot = assetPathName.IndexOf(extension) - slash;
		return assetPathName.Substring(slash, dot);
	}
	#endregion
		
	#region data-types-operations
	
	/// <summary>
	/// Returns Vector3.zero when the field is absent. Otherwise the field must be a list of at
	/// least three numbers in x, y, z order, e.g. [1, 2.5, 0] gives (1, 2.5, 0).
	/// </summary>
	public static Vector3 LoadVector3Data(IDictionary data, string field){
		var vector = new Vector3 ();
		if (data.Contains (field)) {
			vector.x = Convert.ToSingle(((IList)data[field])[0]);
			vector.y = Convert.ToSingle (((IList)data [field]) [1]);
			vector.z = Convert.ToSingle (((IList)data [field]) [2]);
		}
		return vector;
	}
	
	private static Vector3 LoadVector3Data(IList _list) {
		return new Vector3 (Convert.ToSingle(_list [0]), Convert.ToSingle(_list [1]), Convert.ToSingle(_list [2]) );
	}

	/// <summary>
	/// Its signature matches Action&lt;float, string&gt;, so it can be passed as progressCallback
	/// to CCDownloadController.
	/// </summary>
	public static void DownloadProgress (float downloadProgress, string url) {
		if (downloadFunction != null) {
			downloadFunction (downloadProgress, url);
		}
	}
	#endregion
}
}

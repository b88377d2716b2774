/*
 * Holds one marker's data parsed by CCLoadDataManager; the defaults stand for keys the JSON
 * lacked, e.g. id stays -1 and markerName "[NULL DATA]".
 */
using System.Collections;

using UnityEngine;

namespace RalveTor.CCObjects {
	public class CCMarkerMetadata {
		#region variables
		public bool markerNeedDownload;
		public int id = -1;
		public string markerName = "[NULL DATA]";
		public Vector3 markerPosition = Vector3.zero;
		public Vector3 markerRotation = Vector3.zero;
		/// <summary>
		/// The scales default to one, so a missing Scaling keeps unit size, while position and
		/// rotation default to zero.
		/// </summary>
		public Vector3 markerScale = Vector3.one;
		public string other;	
		public CCMarkerType type;
		public string bundleName;

		public string markerObjectName = string.Empty;
		public Vector3 markerObjectPosition = Vector3.zero;
		public Vector3 markerObjectRotation = Vector3.zero;
		public Vector3 markerObjectScale = Vector3.one;
		public string markerObjectMaterialName = string.Empty;
		public string markerObjectShaderName = string.Empty;
		public string markerVersion;
		public string trackableHandlerName;
		public IList components;
		#endregion
	}
}

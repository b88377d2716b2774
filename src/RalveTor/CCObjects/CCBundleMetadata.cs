namespace RalveTor.CCObjects {
	public class CCBundleMetadata {
		#region variables
		/// <summary>
		/// The name includes the "android" suffix.
		/// </summary>
		public string downloadName;
		public string version;
		/* 
		*  Flag: Has the AssetBundle stored locally on the device been updated to the
		*  latest on the server? If NOT - download the new one.
		*/ 
		public bool updated = false;
		/// <summary>
		/// Not set by the loader shown.
		/// </summary>
		public bool lightmapLoaded = false;
		#endregion
	}
}

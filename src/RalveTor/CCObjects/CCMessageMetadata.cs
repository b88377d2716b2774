namespace RalveTor.CCObjects {
	public class CCMessageMetadata {
		#region variables
		/// <summary>
		/// Read from "QcarName" in the message JSON.
		/// </summary>
		public string qcarDownloadName;
		/// <summary>
		/// Left unset by the loader; the version goes straight to the ".Version" file.
		/// </summary>
		public string version;

		/* 
		*  Flag: Has the Message.json stored locally on the device been updated to the
		*  latest on the server? If NOT - download the new one.
		*/ 
		public bool metadataUpdated = false;
		#endregion
	}
}

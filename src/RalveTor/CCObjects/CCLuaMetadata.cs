namespace RalveTor.CCObjects {
	public class CCLuaMetadata {
		#region variables
		/// <summary>
		/// Matches the ".Version" file name under "luaFiles".
		/// </summary>
		public string downloadName;
		public string version;
		public string parentGameObjectName;

		/* 
		*  Flag: Has the Lua script stored locally on the device been updated to the
		*  latest on the server? If NOT - download the new one.
		*/ 
		public bool updated = false;
		public string scriptLua;
		#endregion
	}
}

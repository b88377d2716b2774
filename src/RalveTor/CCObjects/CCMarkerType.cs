namespace RalveTor.CCObjects {
	/// <summary>
	/// The kinds of target that a marker's "Type" names.
	/// </summary>
	public enum CCMarkerType {
		ImageTarget,
		VuMark
	}
}

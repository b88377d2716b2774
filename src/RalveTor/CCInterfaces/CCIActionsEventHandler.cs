namespace RalveTor.CCInterfaces {
	/// <summary>
	/// What a marker's content does when the camera finds or loses the marker.
	/// </summary>
	public interface CCIActionsEventHandler {
		void OnTrackingFoundEvent();
		void OnTrackingLostEvent();
	}
}

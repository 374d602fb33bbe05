namespace CalriRex.Services
{
	/// <summary>
	/// Determines what features are supported on the device
	/// </summary>
	public interface IDeviceCapabilities
	{
		/// <summary>
		/// Returns true if device can make phone calls
		/// </summary>
		bool SupportsPhone { get; }
		
		/// <summary>
		/// Returns true if device has vibration
		/// </summary>
		bool SupportsHapticFeedback { get; }
	}
}

/*
 * An installation's identifier, and the hardware's where one is known.
 */
namespace Services
{
	public class DeviceId
	{
		public string Id { get; }

		public string HardwareId { get; }

		public DeviceId(string id, string hardwareId)
		{
			Id = id;
			HardwareId = hardwareId;
		}
	}
}

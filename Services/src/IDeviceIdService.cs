/*
 * Gives the identifier of this installation.
 */
namespace Services
{
	public interface IDeviceIdService
	{
		DeviceId GetDeviceId();
	}
}

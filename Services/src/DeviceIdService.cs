/*
 * Gives each installation one identifier: the constructor reads it from storage or creates and
 * saves a new GUID, and GetDeviceId returns it.
 */
using System;

using Android.Content;

namespace Services
{
    public class DeviceIdService : IDeviceIdService
    {
        private const string DeviceIdKey = nameof(DeviceIdService) + ".DeviceId";

        private readonly DeviceId _deviceId;

        public DeviceIdService(IStorage storage)
        {
            var deviceId = storage.LoadString(DeviceIdKey, null);

            // A null result means nothing is stored yet; saving the new id lets later instances
            // reuse it.
            if (deviceId == null)
            {
                deviceId = Guid.NewGuid().ToString();
                storage.SaveString(DeviceIdKey, deviceId);
            }

            _deviceId = new DeviceId(deviceId, null);
        }

        public DeviceId GetDeviceId()
        {
            return _deviceId;
        }
    }
}

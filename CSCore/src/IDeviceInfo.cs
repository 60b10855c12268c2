/*
 * Reports the device name, system name and version, and app version as strings, plus whether a
 * passcode is set.
 */
namespace CSCore
{
    public interface IDeviceInfo
    {
        string DeviceName();
        string SystemVersion();

        string SystemName();

        string AppVersion();

        bool IsPasscodeSet();
    }
}

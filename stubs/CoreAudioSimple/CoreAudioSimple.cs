// Stand-in for CoreAudioSimple (a small Windows audio-device wrapper): the wave-out device count and
// the device-state callback type its callers use, handed on to NAudio.
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace CoreAudioSimple.Win32
{
    public static class Win32MMDeviceAPI
    {
        /// <summary>The number of wave-out (playback) devices; winmm's waveOutGetNumDevs.</summary>
        public static uint waveOutGetNumDevs()
        {
            return (uint)WaveInterop.waveOutGetNumDevs();
        }
    }
}

namespace CoreAudioSimple.EventHandler
{
    /// <summary>A playback or capture device changed its state (plugged, unplugged, enabled, disabled).</summary>
    public delegate void DeviceStateChangedEventHandler(string deviceId, DeviceState newState);
}

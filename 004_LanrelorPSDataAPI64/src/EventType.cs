/*
 * Event kinds as int codes, visible to COM under a fixed Guid; 0 matches any type, notifications
 * start at 100 and email kinds at 140.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    [ComVisible(true), Guid("20ECCCC1-5CD1-4A0A-A48E-4E3F8ABB2B6D")]
    public enum EventType : int
    {
        AnyType = 0,
        SDSpike = 1,
        SDSpikeBurst = 2,
        SDRhythmBurst = 3,
        SDProtocol = 4,
        SDTimeVsClock = 5,
        SDSzP14 = 6,
        /// <summary>
        /// VPlotType and Video reuse 4 and 5, the values of SDProtocol and SDTimeVsClock.
        /// </summary>
        VPlotType = 4,
        Video = 5,
        NotificationAdvisory = 100,
        NotificationWarning = 101,
        NotificationCrisis = 102,
        NotificationConditionsInitial = 120,
        NotificationConditionsChanged = 121,
        EmailAlarm = 140,
        EmailSnapshot = 141,
        EmailConfirmation = 142,
    }
}

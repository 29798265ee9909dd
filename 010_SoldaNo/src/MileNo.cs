/*
 * Wraps a natively allocated object in a managed IDisposable. The constructor gets 8 bytes from
 * Module1.@new, sets them up with avt and stores the result, which
 * EnableAutomaticApplicationOfWrittenLicense passes to awd. Dispose() and the finalizer both go
 * through Dispose(bool), which calls azn on either branch.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace SoldaNo
{
  public partial class MileNo : IDisposable
  {
    private unsafe Unmanaged* m_pUnmanaged;
    public unsafe MileNo()
    {
      Unmanaged* memory = (Unmanaged*)Module1.@new(8u);
      // The finally frees the 8-byte block only when avt throws before this flag is set, so a
      // failed setup does not leak it.
      bool constructed = false;
      Unmanaged* native;
      try {
        if (memory != null)
        {
          native = Module1.avt(memory, 0);
          constructed = true;
        }
        else
        {
          // A null allocation leaves the stored pointer null and frees nothing.
          native = null;
          constructed = true;
        }
      } finally {
        if (!constructed)
        Module1.delete((void*)memory, 8u);
      }
      m_pUnmanaged = native;
      GC.KeepAlive(this);
    }
    ~MileNo()
    {
      Dispose(false);
    }
    private void Destroy()
    {
      azn();
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool EnableAutomaticApplicationOfWrittenLicense([MarshalAs(UnmanagedType.U1)] bool bApplyLicense)
    {
      // The flag goes to native code as 1 or 0, and any nonzero result reads as true.
      bool applied = Module1.awd(m_pUnmanaged, bApplyLicense ? 1 : 0) != 0;
      GC.KeepAlive(this);
      return applied;
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        azn();
      }
      else
      {
        azn();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      // After an explicit Dispose, this stops the finalizer from calling azn a second time.
      GC.SuppressFinalize(this);
    }
    public static String LICENSE_COMPONENT_EEGREVIEW = "EEG Review";
    public static String LICENSE_COMPONENT_TRENDS = "Trends";
    public static String LICENSE_COMPONENT_SPIKE = "Spike Detector";
    public static String LICENSE_COMPONENT_SEIZURE = "Seizure Detector";
    public static String LICENSE_COMPONENT_ADVREVIEW = "Advanced Review";
    public static String LICENSE_COMPONENT_OFFLINE = "Offline";
    public static String LICENSE_COMPONENT_REVIEWONLY = "ReviewOnly";
    public static String LICENSE_COMPONENT_BASICTRENDSONLY = "BasicTrendsOnly";
    public static String LICENSE_COMPONENT_MULTIPATIENTMONITOR = "Multipatient Monitor";
    public static String LICENSE_COMPONENT_MOBILESERVICE = "MobileService";
    public static String LICENSE_COMPONENT_RESEARCH = "Research";
  }
}

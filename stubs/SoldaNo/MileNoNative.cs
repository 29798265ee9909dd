// Stand-in for the native licence library behind 010's SoldaNo.MileNo (Module1's native calls,
// the Unmanaged object and the members of MileNo that live in native code), which cannot be had.
// Built into 010's assembly as the second part of the partial class. It reads this machine's
// registration (MacAddress, RegistrationNumber) from HKLM\SOFTWARE\Lanrelor\License, which the
// installer stand-in stubs/install.sh records, and stores the licence message in the support
// folder. It accepts no licence key: ValidateLicenseKey and WriteLicenseKey always refuse, and
// automatic application of a written licence is never enabled.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Win32;

namespace SoldaNo
{
  internal struct Unmanaged
  {
    public long bApplyLicense;
  }

  internal static unsafe class Module1
  {
    public static void* @new(uint size) { return (void*)Marshal.AllocHGlobal((int)size); }
    public static void delete(void* p, uint size) { Marshal.FreeHGlobal((IntPtr)p); }
    public static Unmanaged* avt(Unmanaged* p, int unused) { p->bApplyLicense = 0; return p; }
    // Never enabled: the flag stays 0 whatever is asked.
    public static int awd(Unmanaged* p, int bApplyLicense) { return (int)p->bApplyLicense; }
  }

  public partial class MileNo
  {
    const string LicenseKeyPath = @"SOFTWARE\Lanrelor\License";
    const string NoKeyError = "The licence library is not available on this machine; no licence key is accepted.";

    public MileNo(string sApplicationName) : this() { }

    private unsafe void azn()
    {
      if (m_pUnmanaged != null)
        Module1.delete(m_pUnmanaged, 8u);
      m_pUnmanaged = null;
    }

    private static string Registered(string sName)
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LicenseKeyPath))
        return key?.GetValue(sName) as string ?? "";
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetMacAddress(ref string sMacAddress)
    {
      sMacAddress = Registered("MacAddress");
      return sMacAddress.Length > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetPartialLicenseRegistrationXml(ref string sXml, ref string sErrorMessage)
    {
      string sRegistrationNumber = Registered("RegistrationNumber");
      if (sRegistrationNumber.Length == 0)
      {
        sErrorMessage = "No registration number in HKLM\\" + LicenseKeyPath + ".";
        return false;
      }
      sXml = new XElement("LicenseRegistration",
        new XElement("Identity",
          new XElement("RegistrationNumber", sRegistrationNumber),
          new XElement("MacAddress", Registered("MacAddress")),
          new XElement("ComputerName", Environment.MachineName)),
        new XElement("System")).ToString();
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool ValidateLicenseKey(string sLicenseKey, ref string sErrorMessage)
    {
      sErrorMessage = NoKeyError;
      return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool WriteLicenseKey(string sLicenseKey, ref string sErrorMessage)
    {
      sErrorMessage = NoKeyError;
      return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetLastWrittenLicenseKeyPath(ref string sPath)
    {
      sPath = "";
      return false;
    }

    /// <summary>
    /// Stores the message in LicenseMessage.txt of the support folder; an empty message clears it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool WriteLicenseMessage(string sMessage, ref string sErrorMessage)
    {
      try
      {
        File.WriteAllText(Path.Combine(JalveTia.PsCommonSettings.SupportFileDir, "LicenseMessage.txt"), sMessage);
        return true;
      }
      catch (Exception ex)
      {
        sErrorMessage = ex.Message;
        return false;
      }
    }
  }
}

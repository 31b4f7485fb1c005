/*
 * Static helpers. They read and write keys in an ini file in the application base directory
 * through the Windows profile-string API, and build key=value&key=value strings for the print
 * control.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace CaiNiaoPrintEx
{
  public static class Tool
  {
    [System.Runtime.InteropServices.DllImport("kernel32")]
    public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

    [System.Runtime.InteropServices.DllImport("kernel32")]
    public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    /// <summary>
    /// A missing key reads as an empty string, because the default passed in is empty. Longer
    /// values are cut to fit the buffer.
    /// </summary>
    private static string GetProfileString(string iniName, string section, string key, int size)
    {
      var temp = new StringBuilder(size);
      // The path is the application base directory plus the ini name with .ini appended.
      GetPrivateProfileString(section, key, "", temp, size, string.Format(@"{0}\{1}.ini", GetBaseDirectory(), iniName));
      return temp.ToString();
    }

    public static string ReadIni(string iniName, string section, string key)
    {
      // Values are read into a 2000-character buffer.
      return GetProfileString(iniName, section, key, 2000);
    }

    public static long WriteIni(string iniName, string section, string key, string value)
    {
      return WritePrivateProfileString(section, key, value, string.Format(@"{0}\{1}.ini", GetBaseDirectory(), iniName));
    }

    public static string GetBaseDirectory()
    {
      return AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// Even positions are keys and odd positions are values. Example: ("CP_CODE", "x", "CONFIG",
    /// "y") gives "CP_CODE=x&amp;CONFIG=y". Nothing is escaped, a null element adds nothing, and an
    /// odd count ends with a bare key.
    /// </summary>
    public static string ConcatKeyAndValue(params string[] data)
    {
      if (data == null || data.Length == 0)
      {
        return string.Empty;
      }
      StringBuilder result = new StringBuilder();
      bool isKeyindex;
      for (int i = 0; i < data.Length; i++)
      {
        isKeyindex = (i % 2) == 0;
        if (i > 0)
        {
          result.Append(isKeyindex?"&":"=");
        }
        result.Append(data[i]);
      }
      return result.ToString();
    }
  }
}

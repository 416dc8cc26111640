/*
 * Reads and writes string and DWORD values under HKEY_CURRENT_USER. Every failure is turned into a
 * return value instead of an exception: false for writes, an empty string or 0 for reads.
 */
using System;
using Microsoft.Win32;

    internal static class basOpeReg
{
public static bool SetRegValue(string strSubKey , string strName , string strValue)
    {
        RegistryKey regkey;

        try
        {
            // CreateSubKey opens the key or creates it if it is missing. Any exception, such as
            // access denied, makes the method return false.
            regkey = Registry.CurrentUser.CreateSubKey(strSubKey);
            regkey.SetValue(strName , strValue);
            regkey.Close();
            return true;

        }
        catch (Exception)
        {
            return false;
        }
    }
 public static bool SetRegWORD(string strSubKey, string strName, int srcData) 
 {
        RegistryKey regkey;

        try
        {
            regkey = Registry.CurrentUser.CreateSubKey(strSubKey);
            // The value is stored with the explicit DWord kind rather than the type the value
            // would otherwise be given.
            regkey.SetValue(strName , srcData, RegistryValueKind.DWord );
            regkey.Close();
            return true;

        }
        catch (Exception)
        {
            return false;
        }
}

public static string GetRegValue(string strSubKey, string strName) 
{
        string results = null;
        RegistryKey regkey;
    
        try
        {
            // OpenSubKey returns null for a missing key. The dereference below then throws, and
            // the catch turns that into an empty string.
            regkey = Registry.CurrentUser.OpenSubKey(strSubKey);
            // A missing value gives null, which Convert.ToString turns into an empty string.
            results = Convert.ToString(regkey.GetValue(strName));
            regkey.Close();
            return results;
        }
        catch (Exception)
        {
            results = "";
            return results;
        }

}
 public static int GetRegWORD(string strSubKey, string strName)
 {
        int results = 0;
        RegistryKey regkey;

        try
        {
            regkey = Registry.CurrentUser.OpenSubKey(strSubKey);
            // A missing value converts to 0, and a non-numeric string throws and also ends up as
            // 0.
            results = Convert.ToInt32(regkey.GetValue(strName));
            regkey.Close();
            return results;

        }
        catch (Exception)
        {
            results = 0;
            return results;
        }

}
}

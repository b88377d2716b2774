/*
 * Stores the device's system language as text when GetDeviceLanguage runs.
 */
using UnityEngine;

public class GetDeviceRegion
{
    public static string systemLanguage = string.Empty;

    public static void GetDeviceLanguage()
    {
        systemLanguage = Application.systemLanguage.ToString();
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The device's advertising id; here a stable id made from the device identifier.
/// </summary>
public static class AdvertismentIDWrapper
{
    public static string AdvertismentID()
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
        return new Guid(hash).ToString();
    }
}

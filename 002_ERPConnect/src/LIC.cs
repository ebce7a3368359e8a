/*
 * Keeps one process-wide license state: the static constructor builds a single LicState from the
 * inactive serial number list. Every member forwards to that instance, so the license set last
 * applies to all callers.
 */
using System;

// ReSharper disable once CheckNamespace
namespace ERPConnect
{
    public static class LIC
    {
        private static readonly LicState licState;

        static LIC()
        {
            // Runs once, before first use of any member.
            licState = new LicState(InactiveSerialNumbers.List);
        }

        public static bool IsDemoLicense => licState.IsDemoLicense;

        public static string SerialNumber => licState.SerialNumber;

        public static DateTime ExpirationDate => licState.ExpirationDate;

        public static void SetLic(string key) => licState.SetLicenseKey(key);

        public static void LoadJsonLicense(string filename) => licState.LoadJsonLicense(filename);

        public static void SetJsonLicense(string json) => licState.SetJsonLicense(json);

        public static bool IsValid() => licState.IsValid();
    }
}

/*
 * Checks a plain-text license key. A checksum over the first ten characters decides whether the
 * key is accepted and sets its expiration date. The same ten characters are then matched against a
 * list of inactive serial numbers. The constructor runs the full check, so a missing, bad, expired
 * or listed key makes construction throw ERPException instead of returning an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace ERPConnect
{
    public sealed class LegacyLicense
    {
        public readonly string LicenseKey;
        private readonly string[] inactiveSerialNumbers;

        public DateTime ExpirationDate { get; private set; } = DateTime.MinValue;

        public LegacyLicense(string licenseKey, IEnumerable<string> inactiveSerialNumbers)
        {
            LicenseKey = licenseKey;
            // A null sequence becomes an empty array, so the maintenance check needs no null test.
            this.inactiveSerialNumbers = inactiveSerialNumbers?.ToArray() ?? Array.Empty<string>();

            // The result is ignored; this call exists to throw on a bad key and to set
            // ExpirationDate as a side effect of IsKeyValid.
            IsValid();
        }

        public bool IsValid()
        {
            if (string.IsNullOrEmpty(LicenseKey))
            {
                throw new ERPException(
                    "Your license key is not valid. " +
                    "You can set a license key using function ERPConnect.LIC.SetLic(string key). " +
                    "Please contact support if you need a license key or license file.");
            }

            if (!IsKeyValid())
            {
                throw new ERPException(
                    $"Your license key '{LicenseKey}' is not valid. " +
                    "Please check your license key or contact support.");
            }

            // This relies on IsKeyValid having run first: until then ExpirationDate is
            // DateTime.MinValue, and any key would count as expired.
            if (DateTime.Now > ExpirationDate)
            {
                throw new ERPException(
                    $"Your demo license key '{LicenseKey}' has expired at {ExpirationDate:yyyy-MM-dd}. " +
                    "Please check your license key or contact support.");
            }

            if (IsMaintenanceExpired())
            {
                throw new ERPException(
                    $"Your maintenance for license '{LicenseKey}' has expired. Please contact support.");
            }

            return true;
        }

        private bool IsKeyValid()
        {
            if (string.IsNullOrEmpty(LicenseKey))
            {
                return false;
            }

            if (LicenseKey.Length < 10)
            {
                return false;
            }

            // Each of the first ten characters is converted to a byte, and the bytes are summed as
            // an int. Convert.ToByte throws OverflowException for a character above 255.
            var keyHashSum = LicenseKey
                .Take(10)
                .Select(Convert.ToByte)
                .Sum(it => it);

            // A sum of exactly 650 gives 2100-01-01, a date LicState does not treat as demo.
            if (keyHashSum == 650)
            {
                ExpirationDate = new DateTime(2100, 1, 1);
                return true;
            }

            if (keyHashSum > 650)
            {
                // Each unit above 650 adds one month: a sum of 662 gives 2005-08-01 plus 12
                // months, which is 2006-08-01.
                ExpirationDate = new DateTime(2005, 8, 1).AddMonths(keyHashSum - 650);
                return true;
            }

            return false;
        }

        private bool IsMaintenanceExpired()
        {
            if (string.IsNullOrEmpty(LicenseKey))
            {
                return false;
            }

            // IsValid reaches this only after IsKeyValid has required at least ten characters, so
            // Substring(0, 10) has enough input.
            var licenseWithoutCheckSum = LicenseKey.Substring(0, 10);
            foreach (var serialNumber in inactiveSerialNumbers)
            {
                // Null entries and entries shorter than ten characters are skipped. Only the first
                // ten characters are compared, ignoring case, so anything after them in either
                // string has no effect.
                if (serialNumber != null
                    && serialNumber.Length >= 10
                    && licenseWithoutCheckSum.Equals(serialNumber.Substring(0, 10), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

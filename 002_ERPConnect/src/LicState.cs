/*
 * Holds the current license, either a legacy key or a JSON product license. Each setter installs
 * one kind, clears the other and validates at once. Properties read the product license when one
 * is set, else the legacy key. With neither set, they return an empty string, DateTime.MinValue or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Json;
using Wellano.Licensing;

// ReSharper disable once CheckNamespace
namespace ERPConnect
{
    internal sealed class LicState
    {
        private readonly string[] inactiveSerialNumbers;
        private LegacyLicense legacyLicense;
        private ProductLicense productLicense;

        public LicState(IEnumerable<string> inactiveLicenses)
        {
            inactiveSerialNumbers = inactiveLicenses?.ToArray() ?? Array.Empty<string>();
        }

        /// <summary>
        /// A legacy key counts as demo when its expiry year is below 2100, which holds for any
        /// checksum above 650.
        /// </summary>
        public bool IsDemoLicense
            => productLicense != null
                ? productLicense.Kind == LicenseKind.Demo
                : legacyLicense is
                {
                    ExpirationDate: var legacyMaxDate
                } && legacyMaxDate.Year < 2100;

        public string SerialNumber
            => productLicense != null
                ? productLicense.SerialNumber
                : legacyLicense?.LicenseKey ?? string.Empty;

        public DateTime ExpirationDate
            => productLicense != null
                ? productLicense.ExpirationDate
                : legacyLicense?.ExpirationDate ?? DateTime.MinValue;

        public void SetLicenseKey(string key)
        {
            // An invalid key makes the LegacyLicense constructor throw before this assignment, so
            // the previous license stays in place.
            legacyLicense = new LegacyLicense(key, InactiveSerialNumbers.List);
            productLicense = null;
            IsValid();
        }

        public void LoadJsonLicense(string filename)
        {
            var licenseJson = System.IO.File.ReadAllText(filename);
            SetJsonLicense(licenseJson);
        }

        public void SetJsonLicense(string json)
        {
            // If parsing succeeds but validation fails, the new product license stays set and the
            // legacy key is already cleared.
            productLicense = JsonReader.FromJson<ProductLicense>(json);
            legacyLicense = null;
            IsValid();
        }

        public bool IsValid()
        {
            // The checks run in order: product and kind, serial number against the inactive list,
            // expiration, then signature. The first failure stops the sequence, and only its
            // message is kept in the ERPException.
            if (productLicense != null)
            {
                try
                {
                    productLicense.CheckProductAndKind(
                        LicenseProduct.ERPConnect, LicenseKind.Demo, LicenseKind.Enterprise);
                    productLicense.CheckSerialNumber(inactiveSerialNumbers);
                    productLicense.CheckExpirationDate();
                    productLicense.CheckSignature();
                    return true;
                }
                catch (ProductLicenseException exception)
                {
                    throw new ERPException(exception.Message);
                }
            }

            if (legacyLicense is {} license)
            {
                return license.IsValid();
            }

            // Reached only when no license of either kind has been set.
            throw new ERPException(
                "It seems like you have neither set a license key nor loaded a license file. This is required before " +
                "opening an R3Connection. You can apply a license key using function ERPConnect.LIC.SetLic(string key) or " +
                "(on .Net Standard 2.0 or higher) using one of the functions ERPConnect.LIC.LoadLicense(string filename) or " +
                "ERPConnect.LIC.SetJsonLicense(string json). Please contact support if you need a license key or license file.");
        }
    }
}

/*
 * Tests license business rules. A component rule is violated when the license holds components
 * outside a default set plus an optional set. A server-name rule gives a warning, and the combined
 * message lists errors and warnings. The checks on a license read back from JSON cover product,
 * kind, serial number, expiry and signature.
 */
using System;
using System.Collections.Generic;
using Wellano.Json;
using Wellano.Licensing.BusinessRules.Errors;
using Wellano.Licensing.BusinessRules.OptionalRules;
using Wellano.Licensing.BusinessRules.RequiredRules.Components;

namespace Wellano.Licensing.BusinessRules.Tests;

public class LicenseRuleTests
{
    [Fact]
    public void ComponentsOutsideTheSetsViolateAndAreReported()
    {
        // TableSource is in the default set and QuerySource is optional, so a license holding both
        // passes.
        var rule = new ComponentsMustBeDefaultSetPlusOptionalSet(
            new[] { LicenseComponent.TableSource }, new[] { LicenseComponent.QuerySource });
        var license = new ProductLicense { Components = new List<LicenseComponent> { LicenseComponent.TableSource, LicenseComponent.QuerySource } };
        // Evaluate stores its outcome in IsViolated, so the rule must be evaluated again after the
        // license changes.
        rule.Evaluate(license);
        Assert.False(rule.IsViolated);

        license.Components.Add(LicenseComponent.CubeSource);
        rule.Evaluate(license);
        Assert.True(rule.IsViolated);

        var warning = new ServerNameShouldBeSet();
        warning.Evaluate(license);
        var message = InvalidProductLicense.CreateMessage(new Abstractions.ILicenseBusinessRule[] { rule, warning });
        // The message names the default set as required and lists the actual components in their
        // stored order.
        Assert.Contains("Error: These Components must be selected: TableSource.", message);
        Assert.Contains("(actual: TableSource, QuerySource, CubeSource).", message);
        // ServerName was never set, so its warning appears beside the error.
        Assert.Contains("Warning: Server Name should normally be set", message);
    }

    [Fact]
    public void LicenseReadFromJsonIsRefusedWithoutAVerifiableSignature()
    {
        var license = new ProductLicense
        {
            Product = LicenseProduct.XU, Kind = LicenseKind.Enterprise, SerialNumber = "S-1",
            ExpirationDate = DateTime.UtcNow.AddDays(1), Signature = "forged",
        };
        var read = JsonReader.FromJson<ProductLicense>(JsonWriter.ToJson(license));

        // Matching product and kind, an empty serial list and an expiry one day ahead all pass
        // without throwing.
        read.CheckProductAndKind(LicenseProduct.XU, LicenseKind.Enterprise);
        read.CheckSerialNumber(Array.Empty<string>());
        read.CheckExpirationDate();
        // The serial comparison is case-sensitive: s-1 does not match S-1.
        Assert.Throws<ProductLicenseException>(() => read.CheckSerialNumber(new[] { "s-1" }));
        Assert.Throws<ProductLicenseException>(() => read.CheckProductAndKind(LicenseProduct.ERPConnect, LicenseKind.Enterprise));
        // A signature that cannot be verified and a missing signature fail with different
        // messages.
        Assert.Contains("couldn't be verified", Assert.Throws<ProductLicenseException>(read.CheckSignature).Message);
        read.Signature = null;
        Assert.Contains("doesn't contain a digital signature", Assert.Throws<ProductLicenseException>(read.CheckSignature).Message);
    }
}

/*
 * Required rule that fails any license with a non-null Components collection. Each evaluation
 * rebuilds its message to list the actual components.
 */
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.RequiredRules.Components {
    /// <summary>
    /// <para>
    /// Ensures that the license contains no components.
    /// </para>
    /// </summary>
    public class ComponentsMustNotBeSet : RequiredLicenseBusinessRule {
        /// <summary>
        /// Message is left unset here and is filled in by Evaluate.
        /// </summary>
        public ComponentsMustNotBeSet()
            : base("Components must not be set for this License type.", "Components") {
        }

        public override void Evaluate(ProductLicense license) {
            // Only null passes; an empty but non-null collection still counts as a violation.
            IsViolated = license.Components != null;
            Message = $"Components must not be set for this License type (actual: {LicenseBusinessRuleHelper.JoinOrEmptyString(license.Components)}))." ;
        }
    }
}

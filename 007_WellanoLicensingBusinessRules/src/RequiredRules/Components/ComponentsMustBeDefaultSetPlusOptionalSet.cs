using System;
using System.Linq;
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.RequiredRules.Components {
    public class ComponentsMustBeDefaultSetPlusOptionalSet : RequiredLicenseBusinessRule {
        private readonly System.Collections.Generic.HashSet<LicenseComponent> acceptableComponents;
        public LicenseComponent[] MandatoryComponents { get; }
        public LicenseComponent[] OptionalComponents { get; }


        /// <summary>
        /// Ensures that the license contains the mandatory components and optionally the optional components.
        /// </summary>
        /// <param name="mandatoryComponents">The components that has to be present in the license for this rules to be satisfied.</param>
        /// <param name="optionalComponents">The components that may be present in the license for this rules to be satisfied.</param>
        /// <exception cref="ArgumentNullException"><paramref name="mandatoryComponents"/> or <paramref name="optionalComponents"/> is <see langword="null"/>.</exception>
        public ComponentsMustBeDefaultSetPlusOptionalSet(LicenseComponent[] mandatoryComponents, LicenseComponent[] optionalComponents)
            : base($"These Components must be selected: {LicenseBusinessRuleHelper.JoinOrEmptyString(mandatoryComponents)}. " +
                $"Additionally, these components may be selected: {LicenseBusinessRuleHelper.JoinOrEmptyString(optionalComponents)}", "Components") {
            // The base constructor builds its explanation from both arrays before these null
            // checks run, so the helper sees a null first; the checks only stop a half-built rule.
            MandatoryComponents = mandatoryComponents ?? throw new ArgumentNullException(nameof(mandatoryComponents));
            OptionalComponents = optionalComponents ?? throw new ArgumentNullException(nameof(optionalComponents));
            // Mandatory and optional components are merged into one set, so an entry in both lists
            // counts once and membership tests are constant time.
            acceptableComponents = new System.Collections.Generic.HashSet<LicenseComponent>(mandatoryComponents);
            foreach (var component in optionalComponents) {
                _ = acceptableComponents.Add(component);
            }
        }

        /// <summary>
        /// The message is rebuilt on every evaluation so it carries the actual components of the
        /// license last checked.
        /// </summary>
        public override void Evaluate(ProductLicense license) {
            IsViolated = !ComponentsAreValidSet(license);
            Message = $"These Components must be selected: {LicenseBusinessRuleHelper.JoinOrEmptyString(MandatoryComponents)}. " +
                $"Additionally, these components may be selected: {LicenseBusinessRuleHelper.JoinOrEmptyString(OptionalComponents)}" +
                $". (actual: {LicenseBusinessRuleHelper.JoinOrEmptyString(license.Components)}).";
        }

        private bool ComponentsAreValidSet(ProductLicense license) {
            // A license with no component list never satisfies the rule, even when both required
            // and optional lists are empty.
            if (license.Components == null) {
                return false;
            }
            // Rejects any component outside the two lists, e.g. mandatory {A}, optional {B}: {A,B}
            // passes, {A,C} fails on C, {B} fails on missing A.
            bool allComponentsPartOfLicense = license.Components.All(acceptableComponents.Contains);
            bool allMandatoryComponentsPresent = MandatoryComponents.All(license.Components.Contains);
            return allComponentsPartOfLicense && allMandatoryComponentsPresent;
        }
    }
}

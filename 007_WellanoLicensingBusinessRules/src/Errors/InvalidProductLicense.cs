using System;
using System.Collections.Generic;
using System.Text;
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.Errors {
    /// <summary>
    /// When the <see cref="ProductLicense"/> fails any <b>required</b> <see cref="ILicenseBusinessRule"/>.
    /// </summary>
    public class InvalidProductLicense : LicenseBusinessRuleException {
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="violatedRules">The <see cref="LicenseBusinessRuleException.ViolatedRules"/> of this <see cref="Exception"/>.</param>
        /// <notes><inheritdoc /></notes>
        /// <exception cref="ArgumentNullException"><paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">An element in <paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        public InvalidProductLicense(IEnumerable<ILicenseBusinessRule> violatedRules)
            : base(violatedRules, CreateMessage(violatedRules)) {}

        /// <summary>
        /// The heading mentions warnings as well as errors because the rules passed in may mix
        /// required and optional violations; each line is labelled individually.
        /// </summary>
        public static string CreateMessage(IEnumerable<ILicenseBusinessRule> businessRules) {
            var sb = new StringBuilder();
            sb.AppendLine("The following error(s) and/or warning(s) were found in the Business Object:");
            return LicenseBusinessRuleException.ViolationReport(businessRules, sb);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.Errors {
    /// <summary>
    /// When the <see cref="ProductLicense"/> fails any <b>optional License business rules</b> and triggers an <see cref="Exception"/>.
    /// Be sure to check <see cref="LicenseBusinessRuleException.ViolatedRules"/> to further understand this Exception.
    /// </summary>
    public class DangerousProductLicenseConfiguration : LicenseBusinessRuleException {
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="violatedRules">The <see cref="LicenseBusinessRuleException.ViolatedRules"/> of this <see cref="Exception"/>.</param>
        /// <notes><inheritdoc /></notes>
        /// <exception cref="ArgumentNullException"><paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">An element in <paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        public DangerousProductLicenseConfiguration(IEnumerable<ILicenseBusinessRule> violatedRules)
            : base(violatedRules, CreateMessage(violatedRules)) {
        }

        /// <summary>
        /// The heading speaks only of warnings, since this exception is raised for optional rules;
        /// the report lines still label each rule Warning or Error from ViolationCanBeIgnored.
        /// </summary>
        public static string CreateMessage(IEnumerable<ILicenseBusinessRule> businessRules) {
            var sb = new StringBuilder();
            // The heading must be appended before the rule lines because the report appends to
            // this same builder.
            sb.AppendLine("The following warning(s) were found in the Business Object:");
            return LicenseBusinessRuleException.ViolationReport(businessRules, sb);
        }
    }
}

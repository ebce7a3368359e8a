using System;
using System.Collections.Generic;
using System.Text;
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.Errors {

    /// <summary>
    /// An <see cref="Exception"/> caused by handling an <see cref="ILicenseBusinessRule"/> in any way for this <see cref="ProductLicense"/>.
    /// </summary>
    public abstract class LicenseBusinessRuleException : Exception {
        /// <summary>
        /// <inheritdoc cref="Exception(string)"/>
        /// </summary>
        /// <param name="violatedRules">The <see cref="ViolatedRules"/> of this <see cref="Exception"/>.</param>
        /// <param name="message"><inheritdoc /></param>
        /// <notes><inheritdoc /></notes>
        /// <exception cref="ArgumentNullException"><paramref name="violatedRules"/> is <see langword="null"/> or <paramref name="message"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">An element in <paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        protected LicenseBusinessRuleException(IEnumerable<ILicenseBusinessRule> violatedRules, string message) : base (message) {
            // Copies the rules into a new list so later changes to the caller's sequence do not
            // alter ViolatedRules; a null sequence throws ArgumentNullException here.
            ViolatedRules = new List<ILicenseBusinessRule>(violatedRules);
        }

        /// <summary>
        /// The <see cref="ILicenseBusinessRule"/>s that were violated.
        /// </summary>
        public IList<ILicenseBusinessRule> ViolatedRules { get; }


        /// <inheritdoc cref="BuildViolationReport(IEnumerable{ILicenseBusinessRule}, StringBuilder)"/>
        public static string ViolationReport(IEnumerable<ILicenseBusinessRule> violatedRules, StringBuilder builder = null) {
            // Passing no builder yields a report with only the rule lines and no heading.
            return BuildViolationReport(violatedRules, builder ?? new StringBuilder()).ToString();

        }


        /// <param name="violatedRules">The <see cref="LicenseBusinessRuleException.ViolatedRules"/> to build the report for.</param>
        /// <param name="builder">The <see cref="StringBuilder"/> to append the report to.</param>
        /// <exception cref="ArgumentNullException"><paramref name="violatedRules"/> is <see langword="null"/>.</exception>
        /// <returns>
        /// A <see cref="StringBuilder"/> containing a human-readable string for <paramref name="violatedRules"/>.
        /// </returns>
        public static StringBuilder BuildViolationReport(IEnumerable<ILicenseBusinessRule> violatedRules, StringBuilder builder) {
            if (violatedRules == null) {
                throw new ArgumentNullException(nameof(violatedRules));
            }
            // A null builder is replaced rather than rejected, so callers can always rely on a
            // non-null return.
            if (builder == null) {
                builder = new StringBuilder();
            }
            // One line per rule, in input order, e.g. "Warning: Server Name should normally be set
            // for this License type." An empty sequence returns the builder unchanged.
            foreach (var businessRule in violatedRules) {
                builder.AppendLine((businessRule.ViolationCanBeIgnored ? "Warning" : "Error") + ": " + businessRule.Message);
            }
            return builder;
        }
    }
}

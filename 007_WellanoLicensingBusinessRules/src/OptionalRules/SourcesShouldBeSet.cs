/*
 * Optional rule that flags a license whose Sources count is zero; any nonzero count, such as 1,
 * clears the violation.
 */
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.OptionalRules {
    public class SourcesShouldBeSet : OptionalLicenseBusinessRule {
        public SourcesShouldBeSet()
            : base("Sources should normally be set for this License type.", "Sources") {
            this.Message = this.Explanation;
        }

        public override void Evaluate(ProductLicense license) {
            IsViolated = license.Sources == 0;
        }
    }
}

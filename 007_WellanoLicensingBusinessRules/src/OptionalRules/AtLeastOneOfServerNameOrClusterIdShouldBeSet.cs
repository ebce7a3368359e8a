/*
 * Optional rule that flags a license when both Server and ClusterID pass IsNullOrEmpty; its
 * message is copied from the explanation once, in the constructor.
 */
using Wellano.Licensing.BusinessRules.Abstractions;
using Wellano.SyntacticSugar;

namespace Wellano.Licensing.BusinessRules.OptionalRules {
    public class AtLeastOneOfServerNameOrClusterIdShouldBeSet : OptionalLicenseBusinessRule {
        public AtLeastOneOfServerNameOrClusterIdShouldBeSet()
            : base("One of Server Name or Cluster Id should normally be set for this License type.", new[] { "Server", "ClusterID" }) {
            this.Message = this.Explanation;
        }

        public override void Evaluate(ProductLicense license) {
            // Either field being set is enough to clear the violation.
            IsViolated = license.Server.IsNullOrEmpty() && license.ClusterID.IsNullOrEmpty();
        }
    }
}

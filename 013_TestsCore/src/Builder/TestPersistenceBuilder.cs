/*
 * Environment builder bound to WebGeneralSettings that passes the license product to its base.
 */
using Wellano.Licensing;
using Wellano.Web;

namespace Tests.Core.Builder;

public class TestPersistenceBuilder(LicenseProduct lp) : TestEnvironmentBuilder<TestPersistenceBuilder, WebGeneralSettings>(lp);

/*
 * Supplies "BuildMaster" as the product name to the shared SDK documentation page base.
 */
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages.Support.Sdk
{
    [RegexUrl("/sdk/buildmaster", ".*")]
    internal sealed class BuildMasterSdkDocPage : SdkDocPageBase
    {
        protected override string SdkProductName
        {
            get { return "BuildMaster"; }
        }
    }
}

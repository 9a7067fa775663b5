/*
 * Supplies "Otter" as the product name to the shared SDK documentation page base.
 */
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages.Support.Sdk
{
    [RegexUrl("/sdk/otter", ".*")]
    internal sealed class OtterSdkDocPage : SdkDocPageBase
    {
        protected override string SdkProductName
        {
            get { return "Otter"; }
        }
    }
}

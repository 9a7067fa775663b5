/*
 * Supplies "ProGet" as the product name to the shared SDK documentation page base.
 */
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages.Support.Sdk
{
    [RegexUrl("/sdk/proget", ".*")]
    internal sealed class ProGetSdkDocPage : SdkDocPageBase
    {
        protected override string SdkProductName
        {
            get { return "ProGet"; }
        }
    }
}

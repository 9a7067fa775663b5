/*
 * Supplies "PrivobexSDK" to the SDK documentation page base, overriding both SdkProductName and
 * SdkProductNameSdk with that same value.
 */
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages.Support.Sdk
{
    [RegexUrl("/sdk/privobexsdk", ".*")]
    internal sealed class PrivobexSdkDocPage : SdkDocPageBase
    {
        protected override string SdkProductName
        {
            get { return "PrivobexSDK"; }
        }
        protected override string SdkProductNameSdk
        {
            get { return "PrivobexSDK"; }
        }
    }
}

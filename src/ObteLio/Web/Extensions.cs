/*
 * Formats a UniversalPackageVersion using only its leading components, such as 1.2 instead of the
 * full version. A null version throws.
 */
using Privobex.UPack;

namespace ObteLio.Web
{
    internal static class Extensions
    {
        public static string ToString(this UniversalPackageVersion version, int parts)
        {
            if (version == null)
                throw new System.ArgumentNullException(nameof(version));

            switch (parts)
            {
                case 1:
                    return version.Major.ToString();
                case 2:
                    return $"{version.Major}.{version.Minor}";
                case 3:
                    return $"{version.Major}.{version.Minor}.{version.Patch}";
                // Any parts value other than 1, 2 or 3, including zero or negative, falls back to
                // the version's own full ToString.
                default:
                    return version.ToString();
            }
        }
    }
}

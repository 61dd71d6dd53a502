// Stand-in for the vendor's licence service, which can't be had here: it refuses every
// registration code, so the site runs as the unregistered version. Compiled into RenlaTia.dll.
namespace Web
{
    public static class Licence
    {
        public static bool Verify(string ProductCode, string RegName, string RegCode, string Licenses, string ExpiredDate)
        {
            return false;
        }
    }
}

// Stand-in for the maker's licence check in cs_net_lib, which can't be had here. No licence
// server can be reached, so permission is always refused: no key, setting, date or call grants it.
namespace cs_net_lib
{
    public class Security
    {
        private static readonly Security instance = new Security();

        public string SecretProgramNameString { get; set; }
        public string SecretVersionNumberString { get; set; }

        public static Security GetInstance()
        {
            return instance;
        }

        public bool ObtainPermission(bool showMessage)
        {
            return false;
        }
    }
}

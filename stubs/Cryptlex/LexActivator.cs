// Stand-in for the Cryptlex licensing library (LexActivator). It plays a licence server that
// always refuses: no licence or trial is ever genuine and no activation succeeds, whatever the
// key, setting, file or date.
using System;

namespace Cryptlex
{
    public static class LexStatusCodes
    {
        public const int LA_OK = 0;
        public const int LA_FAIL = 1;
        public const int LA_EXPIRED = 20;
        public const int LA_E_LICENSE_KEY = 54;
    }

    public class LexActivatorException : Exception
    {
        public LexActivatorException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }

    public static class LexActivator
    {
        public enum PermissionFlags { LA_USER = 1 }

        static string licenseKey;

        // The server stand-in needs neither the product's data nor its id.
        public static void SetProductData(string data)
        {
        }

        public static void SetProductId(string id, PermissionFlags flags)
        {
        }

        public static void SetLicenseKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new LexActivatorException(LexStatusCodes.LA_E_LICENSE_KEY, "No licence key.");
            licenseKey = key;
        }

        // The server stand-in knows no licence: a key is never activated.
        public static int ActivateLicense()
        {
            return licenseKey == null ? LexStatusCodes.LA_E_LICENSE_KEY : LexStatusCodes.LA_FAIL;
        }

        public static int IsLicenseGenuine()
        {
            return LexStatusCodes.LA_FAIL;
        }

        public static int IsTrialGenuine()
        {
            return LexStatusCodes.LA_FAIL;
        }
    }
}

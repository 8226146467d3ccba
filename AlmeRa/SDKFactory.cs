/*
 * Hands out one lazily created GRSDKImpl, shared as the ISDK by every caller of GetSDKInstance.
 */
namespace AlmeRa
{
    public static class SDKFactory
    {
        private static GRSDKImpl grsdkInstance = null;

        private static object syncRoot = new object();

        public static ISDK GetSDKInstance()
        {
            if (grsdkInstance == null)
            {
                lock (syncRoot)
                {
                    // Checked again under the lock so that two threads racing past the outer check
                    // create only one instance.
                    if (grsdkInstance == null)
                    {
                        grsdkInstance = new GRSDKImpl();
                    }
                }
            }

            return grsdkInstance;
        }
    }
}

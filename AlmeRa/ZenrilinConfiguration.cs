namespace AlmeRa
{
    /** Configuration class for Zenrilin */
    public class ZenrilinConfiguration
    {
        /// <summary>
        /// Static and not readonly, so any code can reassign it.
        /// </summary>
        public static string ZenrilinCoreBasePath = @"C:\Uranus";
    }
}

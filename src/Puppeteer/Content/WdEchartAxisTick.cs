/*
 * Holds one value of any type in a read-write property.
 */
namespace DORVILIO.UTILS.Puppeteer.Content
{
    public class WdEchartAxisTick
    {
        /// <summary>
        /// Accepts any value; member access on it resolves at runtime.
        /// </summary>
        public dynamic show
        {
            set;get;
        }
    }
}

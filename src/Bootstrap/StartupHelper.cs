/*
 * Holds a static flag and an Initialize method whose body does nothing.
 */
namespace Bootstrap
{
    internal class StartupHelper
    {
        private static bool initialized;

        internal static void Initialize()
        {
        }
    }

}

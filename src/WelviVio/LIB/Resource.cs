/*
 * Creates a blank 32x32 icon on first use and returns that same Icon instance to every later
 * caller.
 */
using System.Drawing;

namespace WelviVio.LIB
{
    /// <summary>
    /// 产品资源
    /// </summary>
    public static class Resource
    {
        private static Icon s_WelviVioIcon;

        /// <summary>
        /// 产品图标（空白占位图标）
        /// </summary>
        public static Icon WelviVioIcon
        {
            get
            {
                if (s_WelviVioIcon == null)
                {
                    using (Bitmap blank = new Bitmap(32, 32))
                    {
                        // The icon wraps the HICON made from the bitmap, so disposing the bitmap
                        // afterwards does not affect it.
                        s_WelviVioIcon = Icon.FromHandle(blank.GetHicon());
                    }
                }
                return s_WelviVioIcon;
            }
        }
    }
}

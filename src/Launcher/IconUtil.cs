/*
 * Loads the first icon embedded in the entry assembly's file through the Win32 ExtractIcon call,
 * as either a System.Drawing.Icon or a WPF ImageSource. Both methods return null when no handle is
 * obtained, and both destroy the native handle once a managed copy exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Media;

namespace MarketingPlatform.Client
{
    class IconUtil
    {
        [DllImport("shell32.dll")]
        public static extern IntPtr ExtractIcon(IntPtr hInst, string file, int nIconIndex);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        internal static System.Drawing.Icon GetIcon()
        {
            string path = Assembly.GetEntryAssembly().Location;
            int iconIndex = 0;
            IntPtr iconHandle = ExtractIcon(System.IntPtr.Zero, path, iconIndex);
            if (iconHandle == IntPtr.Zero)
            {
                return null;
            }
            // Icon.FromHandle does not own the handle, so the clone is taken before DestroyIcon to
            // keep the returned icon valid.
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(iconHandle).Clone();
            DestroyIcon(iconHandle);// 清除该句柄，释放被GDI+资源 
            return icon;
        }

        internal static ImageSource GetIconImageSource()
        {
            string path = Assembly.GetEntryAssembly().Location;
            int iconIndex = 0;
            IntPtr iconHandle = ExtractIcon(IntPtr.Zero, path, iconIndex);
            if (iconHandle == IntPtr.Zero)
            {
                return null;
            }

            // 抽取该图标通例在内存中所使用的位图图像源
            var bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(iconHandle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // 清除该句柄，释放被GDI+资源
            DestroyIcon(iconHandle);
            // CreateBitmapSourceFromHIcon copies the pixels, so the returned source stays usable
            // after the handle is destroyed; Int32Rect.Empty takes the whole icon.
            return bs;
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MarketingPlatform.Client
{
    public static class ImageUtils
    {
        /// <summary>
        /// Makes the image at most maxLength bytes: a larger one is saved again as JPEG, scaled down
        /// step by step until it fits. When it still does not fit and throwWhenTooLarge is set, it throws.
        /// </summary>
        public static void EnsureImageSize(ref byte[] data, int maxLength, bool throwWhenTooLarge)
        {
            if (data.Length <= maxLength)
            {
                return;
            }
            using (var image = Image.FromStream(new MemoryStream(data)))
            {
                for (double scale = 1; scale > 0.05; scale *= 0.8)
                {
                    using (var bitmap = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Save(stream, ImageFormat.Jpeg);
                        if (stream.Length <= maxLength)
                        {
                            data = stream.ToArray();
                            return;
                        }
                    }
                }
            }
            if (throwWhenTooLarge)
            {
                throw new ApplicationException(string.Format("图片不能大于{0}KB！", maxLength / 1024));
            }
        }
    }
}

// Stand-in written for this client (only what it uses): uploads an image to the client's server.
using System;
using System.Collections.Generic;
using System.IO;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Model;

namespace Xceed.Wpf.Toolkit
{
    public static class UploadImageManager
    {
        /// <summary>
        /// Uploads the file at path under the given file name and returns the image's URL.
        /// </summary>
        public static string UploadImage(string path, string name)
        {
            return UploadImage(File.ReadAllBytes(path), name);
        }

        /// <summary>
        /// Uploads the bytes under the given file name and returns the image's URL. Callers catch a failure
        /// and show its message, so a failed upload throws.
        /// </summary>
        public static string UploadImage(byte[] data, string name)
        {
            var pairs = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("name", name),
                new KeyValuePair<string, string>("data", Convert.ToBase64String(data))
            };
            var response = HttpClientHelper.PostResponseWithJsonAccept<BaseModel<string>>("api/common/uploadimage", pairs, "");
            if (response == null)
            {
                throw new Exception("当前网络不可用");
            }
            if (response.Code != 0)
            {
                throw new Exception(response.Msg);
            }
            return response.Result;
        }
    }
}

namespace MarketingPlatform.Client.Model
{
    public class AssemblyInfo
    {
        public string Name { get; set; }

        public string Md5 { get; set; }

        /// <summary>
        /// 下载更新包的服务器地址
        /// </summary>
        public string Url { get; set; }
    }
}

using System.IO;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// 产品图片对象 (one image slot of the product editor)
    public class ProductImageRecord
    {
        /// 图片ID (0 for an image not saved yet)
        public int Id { get; set; }
        /// 产品ID
        public int ProductId { get; set; }
        /// 是否已添加 (false for the empty "add" slot)
        public bool IsAdded { get; set; }
        /// 只读
        public bool IsReadOnly { get; set; }
        /// 本地路径或图片地址 (http)
        public string Path { get; set; }
        /// 本地图片内容, uploaded on save
        public MemoryStream Stream { get; set; }
        /// 显示此图片的控件
        public Image Image { get; set; }
    }
}

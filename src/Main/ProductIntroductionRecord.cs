using System;
using System.Collections.Generic;

namespace MarketingPlatform.Client
{
    /// 产品描述对象
    public class ProductIntroductionRecord
    {
        /// 排序
        public int Index { get; set; }
        /// 描述ID
        public int Id { get; set; }
        /// 描述ID列表
        /// 点击创建多个文本框时暂存描述ID
        public List<int> Ids { get; set; }
        /// 产品ID
        public int ProductId { get; set; }
        /// 是否已添加
        public bool IsAdded { get; set; }
        /// 是否已经加载数据
        /// 用来控制滚动懒加载
        /// 框架默认为控件加载了，所以需要自己控制
        public bool IsLoaded { get; set; }
        /// 只读
        public bool IsReadOnly { get; set; }
        /// 内容是否是富文本
        public bool IsRichText { get; set; }
        /// 文本框内容长度
        public int TextBoxMaxLength { get; set; }
        /// 是否可被关闭
        public bool CanClosable { get; set; }
        /// 内容
        public string Content { get; set; }
        /// 内容类型名称
        public string Name { get; set; }
    }
}

/*
 * Holds the data behind a keyword-building dialog. KeywordsItem is a bindable keyword entry with a
 * selection flag. The view model fills single-selection collections of TitleItem for regions,
 * prefixes and suffixes from fixed word arrays in its constructor. Each collection is created once
 * in its field initializer and exposed only through a getter, so bindings keep seeing the same
 * instance for the model's whole life.
 */
namespace MarketingPlatform.Client
{
    /// <summary>
    /// A keyword entry for binding. Name and IsSelected raise change notifications on every set,
    /// even when the value is unchanged. CanDelete raises none, so the UI does not reflect a change
    /// made after binding.
    /// </summary>
    public class KeywordsItem : ViewModelBase
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Plain auto-property with no notification.
        /// </summary>
        public bool CanDelete
        {
            get;
            set;
        }
    }



    /// <summary>
    /// View model whose four collections are read-only references. Items can be added to them, but
    /// the collections themselves are never replaced, so no property-change events are needed for
    /// them.
    /// </summary>
    class KeywordsAddByCategoryDialogViewModel : ViewModelBase
    {
        public SingleSelectableCollection<TitleItem> Regions
        {
            get
            {
                return _regions;
            }
        }

        public SingleSelectableCollection<TitleItem> Prefixes
        {
            get
            {
                return _prefixes;
            }
        }

        public SingleSelectableCollection<TitleItem> Suffixes
        {
            get
            {
                return _suffixes;
            }
        }

        public SingleSelectableCollection<TitleItem> PrimaryKeywords
        {
            get
            {
                return _primaryKeywords;
            }
        }

        /// <summary>
        /// Field initializers create the collections before the constructor body runs, so the loops
        /// below can add to them directly.
        /// </summary>
        private SingleSelectableCollection<TitleItem> _regions = new SingleSelectableCollection<TitleItem>();
        private SingleSelectableCollection<TitleItem> _prefixes = new SingleSelectableCollection<TitleItem>();
        private SingleSelectableCollection<TitleItem> _suffixes = new SingleSelectableCollection<TitleItem>();
        private SingleSelectableCollection<TitleItem> _primaryKeywords = new SingleSelectableCollection<TitleItem>();

        public KeywordsAddByCategoryDialogViewModel()
        {
            // City names used as region words. The order of this array is the order the items
            // appear in Regions.
            string[] regions = new string[]
            { 
                "北京",
                "上海",
                "深圳",
                "广州",
                "成都",
                "杭州",
                "重庆",
                "武汉",
                "苏州",
                "西安",
                "天津",
                "南京",
                "郑州",
                "长沙",
                "沈阳",
                "青岛",
                "宁波",
                "东莞",
                "无锡",
                "昆明",
                "大连",
                "厦门",
                "合肥",
                "佛山",
                "长春",
                "石家庄",
                "常州",
                "泉州",
                "南宁",
                "贵阳",
                "南昌",
                "南通",
                "金华",
                "徐州",
                "太原",
                "嘉兴",
                "烟台",
                "惠州",
                "保定",
                "台州",
                "中山",
                "绍兴",
                "乌鲁木齐",
                "潍坊",
                "兰州",
                "珠海",
                "镇江",
                "海口",
                "扬州",
                "临沂",
                "洛阳",
                "唐山",
                "呼和浩特",
                "盐城",
                "汕头",
                "廊坊",
                "泰州",
                "济宁",
                "湖州",
                "江门",
                "银川",
                "淄博",
                "邯郸",
                "芜湖",
                "漳州",
                "绵阳",
                "桂林",
                "三亚",
                "遵义",
                "咸阳",
                "上饶",
                "莆田",
                "宜昌",
                "赣州",
                "淮安",
                "揭阳",
                "沧州",
                "商丘",
                "连云港",
                "柳州",
                "岳阳",
                "信阳",
                "株洲",
                "衡阳",
                "襄阳",
                "南阳",
                "威海",
                "湛江",
                "包头",
                "鞍山",
                "九江",
                "大庆",
                "许昌",
                "新乡",
                "宁德",
                "西宁",
                "宿迁",
                "菏泽",
                "蚌埠",
                "邢台",
                "铜陵",
                "阜阳",
                "荆州",
                "驻马店",
                "湘潭",
                "滁州",
                "肇庆",
                "德阳",
                "曲靖",
                "秦皇岛",
                "湖州",
                "吉林",
                "常德",
                "宜春",
                "黄冈"
            };

            // Prefix words, added to Prefixes in this order.
            string[] prefixes = new string[]
            { 
                "电动",
                "二手",
                "供应",
                "国产",
                "环保",
            
                "进口",
                "迷你",
                "哪家",
                "全新",
                "热门",
                "特价",
                "微型",
                "现货",
                "销售",
                "小型",
                "新款",
                "优质",
                "原装",
                "正规",
                "正宗",
                "知名",
                "智能",
                "专业",
                "专用",
                "自动",
                "半自动",
                "便携式",
                "哪里有",
                "去哪买",
                "全自动",
                "专业的",
                "哪里有卖",
                "原装进口",
                "专业承接",
                "专业从事",
                "专业订制",
                "专业定制",
                "专业定做",
                "专业生产",
                "专业制造"
            };

            // Suffix words, added to Suffixes in this order, from the shortest to the longest
            // groups.
            string[] suffixes = new string[]
            { 
                "厂",
                "报价",
                "厂家",
                "厂商",
                "出售",
                "出租",
                "促销",
                "电话",
                "定制",
                "定做",
                "费用",
                "公司",
                "规格",
                "加工",
                "价格",
                "批发",
                "品牌",
                "生产",
                "型号",
                "制作",
                "多少钱",
                "供应商",
                "加工厂",
                "经销商",
                "哪家好",
                "批发价",
                "生产商",
                "制造厂",
                "制造商",
                "厂家直销",
                "加盟代理",
                "加盟电话",
                "加盟费用",
                "加盟合作",
                "哪家专业",
                "哪里有卖",
                "批发价格",
                "批发品牌",
                "生产厂家",
                "销售价格",
                "哪个牌子好",
                "哪个品牌好",
                "哪家质量好",
                "什么牌子好"
            };

            // Each string becomes a new TitleItem with only Name set, so the three collections
            // share no item objects. Array order is kept, and strings appearing in more than one
            // array become separate items.
            foreach(var name in regions)
            {
                var item = new TitleItem();
                item.Name = name;
                _regions.Add(item);
            }

            foreach (var name in prefixes)
            {
                var item = new TitleItem();
                item.Name = name;
                _prefixes.Add(item);
            }

            foreach (var name in suffixes)
            {
                var item = new TitleItem();
                item.Name = name;
                _suffixes.Add(item);
            }
        }
    }
}

/*
 * Holds product title data in several shapes. ProductTitles caches one product's titles together
 * with a loaded flag. TitleListModel carries title records as Rows, and ProductTitlesModel carries
 * plain title strings for a product. SaveResultTitles reports how many titles were added or
 * skipped and which records resulted.
 */
using System.Collections.Generic;

namespace MarketingPlatform.Client.Model
{
    public class ProductTitles
    {
        /// <summary>
        /// Titles starts as an empty list, so Reset can clear it right after construction.
        /// </summary>
        public ProductTitles()
        {
            Titles = new List<TitleRecordModel>();
        }


        public int ProductId { get; set; }
        /// <summary>
        /// 当前产品是否已经加载过
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Clears the same list instance instead of replacing it, so any holder of a reference to
        /// Titles also sees it empty.
        /// </summary>
        public void Reset()
        {
            IsLoaded = false;
            Titles.Clear();
        }
        public List<TitleRecordModel> Titles { get; set; }
    }
    public class TitleRecordModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class TitleListModel
    {
        public TitleRecordModel[] Rows { get; set; }
    }

    public class ProductTitlesModel
    {
        public int ProductId { get; set; }
        public List<string> Titles { get; set; }
    }

    public class SaveResultTitles
    {
        public int AddedCount { get; set; }
        public int SkippedCount { get; set; }
        public List<TitleRecordModel> Titles { get; set; }
    }
}

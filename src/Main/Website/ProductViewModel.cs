/*
 * Holds the editable fields of a product and validates three of them through IDataErrorInfo. The
 * first validation error found is latched until Reset is called. Image, introduction and paragraph
 * records are kept in lists next to lists of deleted ids.
 */
using MarketingPlatform.Client.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MarketingPlatform.Client.Website
{
    class ProductViewModel : ViewModelBase, IDataErrorInfo
    {
        private int _productId;
        public int ProductId
        {
            get { return _productId; }
            // Also pushes the id into the current ProductTitles instance, so a ProductTitles
            // assigned later does not get this id unless it is set again.
            set { _productId = value; ProductTitles.ProductId = value; }
        }

        private bool _hasError;
        public bool HasError { get { return _hasError; } }

        /// <summary>
        /// Holds the message of the first error found since the last Reset.
        /// </summary>
        private string _firstErrorMessage;
        public string FirstErrorMessage { get { return _firstErrorMessage; } }

        /// <summary>
        /// Clears only the error flag. FirstErrorMessage keeps its text until the next first error
        /// replaces it.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }
        internal bool IsSaveDraft { get; set; }

        private string _productName;
        public string ProductName { get { return _productName; } set { _productName = value; OnPropertyChanged("ProductName"); } }

        private string _brand;
        public string Brand { get { return _brand; } set { _brand = value; OnPropertyChanged("Brand"); } }

        private string _price;
        public string Price { get { return _price; } set { _price = value; OnPropertyChanged("Price"); } }

        private string _unit;
        public string Unit { get { return _unit; } set { _unit = value; OnPropertyChanged("Unit"); } }

        private List<ProductImageRecord> _productImageRecordList = new List<ProductImageRecord>();
        public List<ProductImageRecord> ProductImageRecordList { get { return _productImageRecordList; } }

        private List<int> _deletedImageIdList = new List<int>();
        public List<int> DeletedImageIdList { get { return _deletedImageIdList; } set { _deletedImageIdList = value; } }

        /// <summary>
        /// Computed from the image list on each read, so list changes raise no notification by
        /// themselves.
        /// </summary>
        public bool HasProductImage
        {
            get { return _productImageRecordList.Any(p => p.IsAdded); }
        }

        /// <summary>
        /// Call after changing the image list so bindings query HasProductImage again, which also
        /// re-runs its validation.
        /// </summary>
        public void NotifyHasProductImageChanged()
        {
            OnPropertyChanged("HasProductImage");
        }

        private List<ProductIntroductionRecord> _productIntroductionRecordList = new List<ProductIntroductionRecord>();
        public List<ProductIntroductionRecord> ProductIntroductionRecordList { get { return _productIntroductionRecordList; } }

        private List<int> _deletedIntroductionIdList = new List<int>();
        public List<int> DeletedIntroductionIdList { get { return _deletedIntroductionIdList; } }

        private List<ProductIntroductionRecord> _productIntroParagraphRecordList = new List<ProductIntroductionRecord>();
        public List<ProductIntroductionRecord> ProductIntroParagraphRecordList { get { return _productIntroParagraphRecordList; } }

        private List<int> _deletedIntroParagraphIdList = new List<int>();
        public List<int> DeletedIntroParagraphIdList { get { return _deletedIntroParagraphIdList; } }

        public bool CustomerExt { get; set; }
        public bool IsCombinIntro { get; set; }
        public bool IsIssuePicture { get; set; }

        /// <summary>
        /// Returns "" for every property while ShouldValidate is false. ProductName is required and
        /// limited to 50 characters: a whitespace-only name gives the required error, and a
        /// 51-character name gives the length error.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string error = "";
                if (ShouldValidate)
                {
                    switch (propertyName)
                    {
                        case "ProductName":
                            if (string.IsNullOrWhiteSpace(ProductName))
                            {
                                error = "“产品名称”是必填项！";
                            }
                            else if (ProductName.Length > 50)
                            {
                                error = "“产品名称”最长 50 个字符！";
                            }
                            break;
                        case "Brand":
                            // A null brand passes; only a brand longer than 15 characters fails.
                            if (Brand != null && Brand.Length > 15)
                            {
                                error = "“品牌”最长 15 个字符！";
                            }
                            break;
                        case "HasProductImage":
                            // Saving a draft skips the image requirement.
                            if (!IsSaveDraft && !HasProductImage)
                            {
                                error = "“产品图片”是必选项！";
                            }
                            break;
                    }

                    // Only the first error queried after a Reset is recorded, so which message
                    // wins depends on the order in which bindings query the properties.
                    if (!_hasError && !string.IsNullOrEmpty(error))
                    {
                        _hasError = true;
                        _firstErrorMessage = error;
                    }
                }
                return error;
            }
        }

        /// <summary>
        /// No object-level error is reported; errors come only from the property indexer.
        /// </summary>
        public string Error { get { return ""; } }

        public List<string> ProductKeywords { get; set; } = new List<string>();

        public ProductTitles ProductTitles { get; set; } = new ProductTitles();
    }
}

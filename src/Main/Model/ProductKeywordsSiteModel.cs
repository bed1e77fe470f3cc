/*
 * Pairs a product id with the keywords attached to it, the same shape as CheckKeywordsModel.
 */
using MarketingPlatform;
using MarketingPlatform.Client.Model;
using System.Collections.Generic;

namespace MarketingPlatform.Client.Model
{
    public class ProductKeywordsSiteModel
    {
        public int ProId { get; set; }
        public List<string> Keywords { get; set; }
    }
}

/*
 * Pairs a product id with a list of keywords to check.
 */
using System.Collections.Generic;

namespace MarketingPlatform.Client.Model
{

    public class CheckKeywordsModel
    {
        public int ProId { get; set; }
        public List<string> Keywords { get; set; }
    }
}

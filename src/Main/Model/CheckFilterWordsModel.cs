/*
 * Pairs a numeric Status with a list of keyword strings.
 */
using System.Collections.Generic;

namespace MarketingPlatform.Client.Model
{
    public class CheckFilterWordsModel
    {
        public int Status { get; set; }
        public List<string> Keywords { get; set; }
    }
}

/*
 * Holds a user's score for each activity as ints, some paired with a flag or a maximum count, and
 * sums them into Total.
 */
namespace MarketingPlatform.Client.Model
{
    public class UserScoreModel
    {
        public int Login { get; set; }
        public bool HasLogin { get; set; }

        public int CompanyCertification { get; set; }

        public int RefreshRanking { get; set; }
        public bool HasRefreshed { get; set; }

        public int DiamondService { get; set; }

        public int DiamondProduct { get; set; }
        public int MaxDiamondProductCount { get; set; }

        public int DiamondIntroduction { get; set; }
        public int MaxDiamondIntroductionCount { get; set; }

        public int KeywordsService { get; set; }

        public int KeywordsProduct { get; set; }
        public int MaxKeywordsProductCount { get; set; }

        public int KeywordsIntroduction { get; set; }
        public int MaxKeywordsIntroductionCount { get; set; }

        public int Platform { get; set; }
        public int MaxPlatformCount { get; set; }

        public int Ranking { get; set; }

        /// <summary>
        /// Total is computed on every read from ten score fields, and the flags, the Max counts and
        /// Ranking are left out of the sum. For example, Login 5 and Platform 10 with every other
        /// summed field 0 give a Total of 15. It has no setter, so it always reflects the current
        /// field values.
        /// </summary>
        public int Total
        {
            get
            {
                return Login + CompanyCertification + RefreshRanking
                    + DiamondService + DiamondProduct + DiamondIntroduction
                    + KeywordsService + KeywordsProduct + KeywordsIntroduction
                    + Platform;
            }
        }
    }
}

/*
 * Plain data pair holding a code string and its display name.
 */
namespace MarketingPlatform.Client.Model
{
    public class CodeNamePair
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

}

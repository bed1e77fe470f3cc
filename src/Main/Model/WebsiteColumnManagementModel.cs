namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 栏目
    /// </summary>
    public class WebsiteColumnManagementModel
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int ModuleId { get; set; }
        public string NodeName { get; set; }
        /// <summary>
        /// State is a bool here, unlike the text State of record rows.
        /// </summary>
        public bool State { get; set; }
    }
}

namespace MarketingPlatform.Client
{
    /// <summary>
    /// One industry in the server's industry tree.
    /// </summary>
    public class TreeNode
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool HasChildren { get; set; }
    }
}

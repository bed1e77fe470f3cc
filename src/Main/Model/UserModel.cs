/*
 * Groups a user's account data. UserModel bundles an Audit, a User and a Company. Audit pairs a
 * numeric State with a description and a message. Company holds profile text and keeps
 * IndustryDesc as a TreeNode array beside the plain Industry string.
 */
namespace MarketingPlatform.Client.Model
{

    public class UserModel
    {
        

        public Audit Audit { get; set; }

        public User UserInfo { get; set; }
        public Company CompanyInfo { get; set; }
    }

    /// <summary>
    /// ProductSiteModel also uses this type for its product review info.
    /// </summary>
    public class Audit
    {
        public int State { get; set; }

        public string StateDesc { get; set; }

        public string StateMsg { get; set; }
    }

    public class Company
    {

        public string Name { get; set; }


        public string Industry { get; set; }


        public TreeNode[] IndustryDesc { get; set; }

        public string Website { get; set; }


        public string Address { get; set; }


        public string CompanyLogo { get; set; }


        public string  QRCode { get; set; }


        public string CompanyLicense { get; set; }


        public string Introduce { get; set; }
    }
    
}

/*
 * Holds the choice lists for recruitment forms. Works, Edus, Salarys and WorkYears reuse
 * WebsiteColumnRecordModel as Id and Text pairs. Areas is a two-level tree of provinces, each with
 * Children cities, and every node carries Text, Code and Id.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteRecruitmentCityInfo
    {
        public string Text { get; set; }
        public string Code { get; set; }

        public int Id { get; set; }
    }

    public class WebsiteRecruitmentProvinceInfo
    {
        public string Text { get; set; }
        public string Code { get; set; }

        public int Id { get; set; }

        public WebsiteRecruitmentCityInfo[] Children { get; set; }
    }
    public class WebsiteRecruitmentSelectInfo
    {
        public WebsiteColumnRecordModel[] Works { get; set; }
        public WebsiteRecruitmentProvinceInfo[] Areas { get; set; }
        public WebsiteColumnRecordModel[] Edus { get; set; }
        public WebsiteColumnRecordModel[] Salarys { get; set; }
        public WebsiteColumnRecordModel[] WorkYears { get; set; }

    }
}

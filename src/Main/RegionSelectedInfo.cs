/*
 * Top level of the selection tree: a region category, its tri-state selection, its province
 * entries and its checkbox.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    public class RegionSelectedInfo
    {
        public string Category { get; set; }
        public bool? IsSelected { get; set; }
        public List<ProvinceSelectedInfo> Provinces { get; set; }
        public CheckBox RegionCheckBox { get; set; }
    }
}

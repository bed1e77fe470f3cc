/*
 * Holds one province's name, its tri-state selection, its city entries, its parent region entry
 * and its checkbox.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    public class ProvinceSelectedInfo
    {
        public string Province { get; set; }
        public bool? IsSelected { get; set; }
        public List<CitySelectedInfo> Cities { get; set; }
        public RegionSelectedInfo Region { get; set; }
        public CheckBox ProvinceCheckBox { get; set; }
    }
}

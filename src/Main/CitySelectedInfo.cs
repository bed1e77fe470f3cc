/*
 * Holds one city's name, its tri-state selection, its parent province entry and its checkbox.
 */
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    public class CitySelectedInfo
    {
        public string City { get; set; }
        public bool? IsSelected { get; set; }
        public ProvinceSelectedInfo Province { get; set; }
        public CheckBox CityCheckBox { get; set; }
    }
}

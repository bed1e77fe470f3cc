using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Region picker: provinces and their cities (Service.GetProvinces/GetCities) under one region
    /// "全国", each level a check box whose state follows its children.
    /// </summary>
    public partial class RegionSelector : Grid
    {
        /// <summary>
        /// Null until the regions have loaded; SelectedRegions treats null as an empty list.
        /// </summary>
        private List<RegionSelectedInfo> _selectedList;

        /// <summary>
        /// selectedList is a previous SelectedList to start from; null loads the regions.
        /// </summary>
        public RegionSelector(List<RegionSelectedInfo> selectedList)
        {
            InitializeComponent();

            // The caller's objects are used, not copied: ShowList replaces their check boxes and
            // every click changes their states.
            _selectedList = selectedList;
            if (_selectedList != null)
            {
                ShowList();
            }
            else
            {
                Loaded += RegionSelector_Loaded;
            }
        }

        /// <summary>
        /// The regions with their selection state.
        /// </summary>
        public List<RegionSelectedInfo> SelectedList
        {
            get
            {
                return _selectedList;
            }
        }

        /// <summary>
        /// The names picked: a fully selected province by its name, otherwise its selected cities.
        /// </summary>
        public List<string> SelectedRegions
        {
            get
            {
                var names = new List<string>();
                // The "全国" level itself is never named; a fully selected region yields each of its
                // province names.
                foreach (var province in (_selectedList ?? new List<RegionSelectedInfo>()).SelectMany(p => p.Provinces))
                {
                    // Example: a province with three cities, two of them checked, is null here and
                    // contributes those two city names.
                    if (province.IsSelected == true)
                    {
                        names.Add(province.Province);
                    }
                    else
                    {
                        names.AddRange(province.Cities.Where(p => p.IsSelected == true).Select(p => p.City));
                    }
                }
                return names;
            }
        }

        private void RegionSelector_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; detaching first
            // keeps the regions from being fetched twice.
            Loaded -= RegionSelector_Loaded;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // The service calls run in the task; the continuation runs on the UI thread's context
            // captured here, because it touches controls.
            Task.Factory.StartNew(() =>
            {
                var region = new RegionSelectedInfo { Category = "全国", IsSelected = false, Provinces = new List<ProvinceSelectedInfo>() };
                var provinces = Service.GetProvinces();
                if (!provinces.IsSuccess)
                {
                    // Any failed call ends the whole load with its code and message; provinces
                    // gathered so far are dropped.
                    return Tuple.Create(region, provinces.Code, provinces.Msg);
                }
                // A null Result or Rows counts as no provinces rather than an error.
                foreach (var p in provinces.Result?.Rows ?? new CodeNamePair[0])
                {
                    var province = new ProvinceSelectedInfo { Province = p.Name, IsSelected = false, Region = region, Cities = new List<CitySelectedInfo>() };
                    // One GetCities request per province, one after another, so the load time
                    // grows with the number of provinces.
                    var cities = Service.GetCities(p.Code);
                    if (!cities.IsSuccess)
                    {
                        return Tuple.Create(region, cities.Code, cities.Msg);
                    }
                    foreach (var c in cities.Result?.Rows ?? new CodeNamePair[0])
                    {
                        province.Cities.Add(new CitySelectedInfo { City = c.Name, IsSelected = false, Province = province });
                    }
                    region.Provinces.Add(province);
                }
                // Code 0 is what the continuation takes as success.
                return Tuple.Create(region, 0, "");
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                // The mask is hidden before the result is checked, so it goes away on success and
                // on failure alike.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                // If a service call threw, reading t.Result rethrows here, after the mask is
                // already hidden.
                if (t.Result.Item2 != 0)
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, t.Result.Item2, t.Result.Item3);
                    return;
                }
                _selectedList = new List<RegionSelectedInfo> { t.Result.Item1 };
                ShowList();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ShowList()
        {
            // Cleared first so that a rebuild does not add a second set of check boxes.
            RegionsWrapper.Children.Clear();
            foreach (var region in _selectedList)
            {
                region.RegionCheckBox = NewCheckBox(region.Category, region.IsSelected, FontWeights.Bold);
                region.RegionCheckBox.Click += (s, e) =>
                {
                    // Comparing with true turns the click result into a plain true or false before
                    // it is pushed down to all provinces and cities.
                    region.IsSelected = region.RegionCheckBox.IsChecked == true;
                    foreach (var province in region.Provinces)
                    {
                        SetProvince(province, region.IsSelected);
                    }
                };
                RegionsWrapper.Children.Add(region.RegionCheckBox);
                foreach (var province in region.Provinces)
                {
                    province.ProvinceCheckBox = NewCheckBox(province.Province, province.IsSelected, FontWeights.Bold);
                    province.ProvinceCheckBox.Margin = new Thickness(20, 8, 0, 2);
                    province.ProvinceCheckBox.Click += (s, e) =>
                    {
                        SetProvince(province, province.ProvinceCheckBox.IsChecked == true);
                        SyncRegion(region);
                    };
                    RegionsWrapper.Children.Add(province.ProvinceCheckBox);
                    var citiesWrapper = new WrapPanel { Margin = new Thickness(40, 0, 0, 0) };
                    foreach (var city in province.Cities)
                    {
                        city.CityCheckBox = NewCheckBox(city.City, city.IsSelected, FontWeights.Normal);
                        city.CityCheckBox.Click += (s, e) =>
                        {
                            city.IsSelected = city.CityCheckBox.IsChecked == true;
                            // Order matters: the province is recomputed from its cities first,
                            // because SyncRegion then reads the province states.
                            province.IsSelected = GetState(province.Cities.Select(p => p.IsSelected));
                            province.ProvinceCheckBox.IsChecked = province.IsSelected;
                            SyncRegion(region);
                        };
                        citiesWrapper.Children.Add(city.CityCheckBox);
                    }
                    RegionsWrapper.Children.Add(citiesWrapper);
                }
            }
        }

        private static CheckBox NewCheckBox(string text, bool? isChecked, FontWeight fontWeight)
        {
            // A null isChecked shows the box as indeterminate.
            return new CheckBox { Content = text, IsChecked = isChecked, FontWeight = fontWeight, Margin = new Thickness(0, 2, 15, 2) };
        }

        private static void SetProvince(ProvinceSelectedInfo province, bool? isSelected)
        {
            province.IsSelected = isSelected;
            // Setting IsChecked in code raises no Click, so these updates never re-enter the click
            // handlers.
            province.ProvinceCheckBox.IsChecked = isSelected;
            foreach (var city in province.Cities)
            {
                city.IsSelected = isSelected;
                city.CityCheckBox.IsChecked = isSelected;
            }
        }

        private static void SyncRegion(RegionSelectedInfo region)
        {
            region.IsSelected = GetState(region.Provinces.Select(p => p.IsSelected));
            region.RegionCheckBox.IsChecked = region.IsSelected;
        }

        /// <summary>
        /// true when every child is selected, false when none is, otherwise null.
        /// </summary>
        private static bool? GetState(IEnumerable<bool?> states)
        {
            // Example: [true, true] gives true, [false, false] gives false, [true, false] or any
            // null gives null.
            var list = states.ToList();
            if (list.Count > 0 && list.All(p => p == true))
            {
                return true;
            }
            // An empty list gives false, because All is true for no elements.
            return list.All(p => p == false) ? (bool?)false : null;
        }

        /// <summary>
        /// Clicks have already changed the info objects, so cancel does not undo them in a list
        /// passed to the constructor.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, true);
        }
    }
}

/*
 * Code-behind for an Xceed toolkit Expander, plus a view model holding an IsAuto flag and the SEO
 * title, keywords and description. Each view-model property raises PropertyChanged when it is set.
 */
using System;

using System.Windows;

using Xceed.Wpf.Toolkit;



namespace MarketingPlatform.Client.Website

{

    public partial class SeoSetting : Expander

    {

        public SeoSetting()

        {

            InitializeComponent();

        }



        void RadioButton_Click(Object sender, RoutedEventArgs e)

        {

        }

    }



    /// <summary>
    /// A plain bindable holder; nothing here links IsAuto to the three text fields.
    /// </summary>
    public class SeoSettingViewModel : ViewModelBase

    {

        /// <summary>
        /// Starts true, while the three text fields stay null until they are set.
        /// </summary>
        bool _isAuto = true;

        public bool IsAuto

        {

            get { return _isAuto; }

            set 

            { 

                _isAuto = value;

                OnPropertyChanged("IsAuto");

            }

        }



        string _title;

        public string Title

        {

            get { return _title; }

            set 

            { 

                _title = value;

                OnPropertyChanged("Title");

            }

        }



        string _keywords;

        public string Keywords

        {

            get { return _keywords; }

            set 

            { 

                _keywords = value;

                OnPropertyChanged("Keywords");

            }

        }



        string _description;

        public string Description

        {

            get { return _description; }

            set 

            { 

                _description = value;

                OnPropertyChanged("Description");

            }

        }

    }

}

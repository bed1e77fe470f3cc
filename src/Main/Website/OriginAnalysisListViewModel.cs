/*
 * Holds an optional start and end date for an origin-analysis list. Each setter raises a change
 * notification through ViewModelBase on every assignment, even when the value is unchanged.
 */
using System;

namespace MarketingPlatform.Client.Website
{
    class OriginAnalysisListViewModel : ViewModelBase
    {
        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }
    }
}

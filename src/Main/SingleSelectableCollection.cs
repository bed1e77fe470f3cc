/*
 * Specializes the selectable collection for view-model items, handing the base constructor its
 * item, aggregate and backing-field names, and exposes a three-state select-all flag that raises a
 * change notification on every assignment.
 */
using System;


namespace MarketingPlatform.Client
{
    public class SingleSelectableCollection<T> : SelectableCollection<T> where T : ViewModelBase
    {
        Nullable<bool> _isSelectedAll = false;

        public SingleSelectableCollection() : base(new string[] { "IsSelected" },
                                                   new string[] { "IsSelectedAll" },
                                                   new string[] { "_isSelectedAll" })
        {

        }

        public Nullable<bool> IsSelectedAll
        {
            get
            {
                return _isSelectedAll;
            }
            set
            {
                _isSelectedAll = value;
                NotifyIsSelectedAllPropertyChanged(0);
            }
        }
    }
}

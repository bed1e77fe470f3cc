/*
 * Keeps tri-state "select all" flags on a derived collection in step with boolean properties on
 * its items, using reflection by name. Three index-aligned arrays name each item property, the
 * derived class's select-all property and that property's backing field. Items are subscribed when
 * added and unsubscribed when removed. A change to a watched item property recomputes its flag:
 * false if none are selected, true if all are, null if mixed. The derived class calls
 * NotifyIsSelectedAllPropertyChanged after writing a flag to push it down to every item. A guard
 * field stops those pushed item changes from recomputing the flag midway.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// T must expose each watched property as a non-nullable bool, and the derived class must
    /// declare each flag field as bool?, because the code casts to those types.
    /// </summary>
    public abstract class SelectableCollection<T> : ObservableCollection<T> where T : ViewModelBase
    {
        private string[] _properties;               
        private string[] _isSelectedAllProperties;   
        private string[] _isSelectedAllFields;
        private bool _itemPropertyChangedFromInternal = false;

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// All three arrays must be the same length and aligned by index. The length of
        /// isSelectedAllProperties sets how many flags are recomputed on each collection change.
        /// </summary>
        public SelectableCollection(string[] properties, string[] isSelectedAllProperties, string[] isSelectedAllFields)
        {
            _properties = properties;
            _isSelectedAllProperties = isSelectedAllProperties;
            _isSelectedAllFields = isSelectedAllFields;
        }

        /// <summary>
        /// Every item property change is forwarded to SelectionChanged, watched or not and
        /// including pushed ones, before any recomputation.
        /// </summary>
        private void SelectableCollectionItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }

            // The guard is true only while NotifyIsSelectedAllPropertyChanged is writing item
            // values, so each write does not recompute a half-updated flag.
            if (!_itemPropertyChangedFromInternal)
            { 
                int index = Array.IndexOf(_properties, e.PropertyName);
                if (index > -1)
                {
                    NotifyIsSelectedAllPropertyChangedInternal(index);
                }
            }
        }

        /// <summary>
        /// The derived class first writes the flag field, then calls this method. Example: three
        /// items and the field set to true gives all three items true. A field of false or null
        /// sets all items false and leaves the field false. True on an empty collection turns back
        /// to false.
        /// </summary>
        protected void NotifyIsSelectedAllPropertyChanged(int index)
        {
            Type selfType = this.GetType();
            Type collectionType = typeof(SelectableCollection<T>);
            string propertyName = _properties[index];
            string isSelectedAllFieldName = _isSelectedAllFields[index];
            string isSelectedAllPropName = _isSelectedAllProperties[index];
            // The property is looked up on the static type T, not on each item's runtime type.
            PropertyInfo itemPropInfo = GetPropInfo(collectionType.GetGenericArguments()[0], propertyName);
            FieldInfo fieldInfo = GetFieldInfo(selfType, isSelectedAllFieldName);
            PropertyInfo propInfo = GetPropInfo(selfType, isSelectedAllPropName);

            bool? isSelectedAll = (bool?)fieldInfo.GetValue(this);
            if (isSelectedAll == true)
            {
                if (Items.Count == 0)
                {
                    fieldInfo.SetValue(this, false);
                }
                else
                {
                    _itemPropertyChangedFromInternal = true;
                    foreach (T item in this.Items)
                    {
                        itemPropInfo.SetValue(item, true, null);
                    }
                    _itemPropertyChangedFromInternal = false;
                }
            }
            else
            {
                _itemPropertyChangedFromInternal = true;
                foreach (T item in this.Items)
                {
                    itemPropInfo.SetValue(item, false, null);
                }
                _itemPropertyChangedFromInternal = false;

                fieldInfo.SetValue(this, false);
            }

            // The flag property is raised in every branch, even when nothing changed.
            OnPropertyChanged(isSelectedAllPropName);
        }

        /// <summary>
        /// Example: item values [true, false] leave the field null; [true, true] set it true;
        /// [false] or an empty collection set it false.
        /// </summary>
        private void NotifyIsSelectedAllPropertyChangedInternal(int index)
        {
            Type selfType = this.GetType();
            Type collectionType = typeof(SelectableCollection<T>);
            string propertyName = _properties[index];
            string isSelectedAllFieldName = _isSelectedAllFields[index];
            string isSelectedAllPropName = _isSelectedAllProperties[index];

            PropertyInfo itemPropInfo = GetPropInfo(collectionType.GetGenericArguments()[0], propertyName);
            FieldInfo fieldInfo = GetFieldInfo(selfType, isSelectedAllFieldName);
            PropertyInfo propInfo = GetPropInfo(selfType, isSelectedAllPropName);

            bool hasData = false;
            bool hasUnSelectedData = false;
            foreach (T item in this.Items)
            {
                if ((bool)itemPropInfo.GetValue(item, null))
                {
                    hasData = true;
                }
                else
                {
                    hasUnSelectedData = true;
                }
            }

            if (!hasData)
            {
                fieldInfo.SetValue(this, false);
            }
            else if (!hasUnSelectedData)
            {
                fieldInfo.SetValue(this, true);
            }
            else
            {
                fieldInfo.SetValue(this, null);
            }
            OnPropertyChanged(isSelectedAllPropName);
        }

        /// <summary>
        /// Walks up the base types because GetProperty with NonPublic does not return private
        /// members declared on a base class. It returns null if no type below object declares the
        /// name.
        /// </summary>
        private PropertyInfo GetPropInfo(Type type, string propertyName)
        {
            while (type != typeof(object))
            {
                var prop = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
                if (prop != null)
                {
                    return prop;
                }
                else
                {
                    type = type.BaseType;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the hierarchy for the same reason, so a private backing field declared in an
        /// intermediate base class is still found.
        /// </summary>
        private FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            while (type != typeof(object))
            {
                var field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
                if (field != null)
                {
                    return field;
                }
                else
                {
                    type = type.BaseType;
                }
            }

            return null;
        }

        /// <summary>
        /// The base call raises CollectionChanged before any recomputation. A Reset carries no item
        /// lists, so it forces a recomputation by itself. A Move lists the same item as old and
        /// new, so it is unsubscribed and then resubscribed, keeping a single handler.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            INotifyPropertyChanged itemPropertyChanged = null;

            bool needCheckSelectedAll = false;
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                needCheckSelectedAll = true;
            }

            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    itemPropertyChanged = item as INotifyPropertyChanged;
                    if (itemPropertyChanged != null)
                    {
                        itemPropertyChanged.PropertyChanged -= SelectableCollectionItem_PropertyChanged;
                        needCheckSelectedAll = true;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    itemPropertyChanged = item as INotifyPropertyChanged;
                    if (itemPropertyChanged != null)
                    {
                        itemPropertyChanged.PropertyChanged += SelectableCollectionItem_PropertyChanged;
                        needCheckSelectedAll = true;
                    }
                }
            }

            // Every flag is recomputed whenever an item that raises PropertyChanged was added or
            // removed, or on Reset.
            if (needCheckSelectedAll)
            {
                for (int i = 0; i < _isSelectedAllProperties.Length; i++)
                {
                    NotifyIsSelectedAllPropertyChangedInternal(i);
                }
            }
        }

        /// <summary>
        /// Uses ObservableCollection's protected PropertyChanged raiser, so bindings to the derived
        /// class's select-all properties refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
    }
}

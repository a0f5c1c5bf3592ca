/*
 * Extends the observable collection so that a property change on any contained item is re-raised
 * as a Replace change for that item at its index. The constructor hooks the collection's own
 * change event, which subscribes added items and unsubscribes removed ones. ClearItems
 * unsubscribes every item before the base clears the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace KwlInbetriebnahme.Generic
{
    public sealed class FullObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public FullObservableCollection() : base()
        {
            CollectionChanged += this.FullObservableCollectionCollectionChanged;
        }

        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Object item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += this.ItemPropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Object item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= this.ItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Clear raises a Reset without old items, so the items are unsubscribed here first.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= this.ItemPropertyChanged;
            }
            base.ClearItems();
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IndexOf returns the first position of the sender, so an item stored twice is always
            // reported at its first index, with the same object as both new and old item.
            NotifyCollectionChangedEventArgs a = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender));
            OnCollectionChanged(a);
        }
    }
}

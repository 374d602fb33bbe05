/*
 * Adds to ObservableCollection a bulk replace that raises one set of change events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace CalriRex.Data.Utils
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Replaces all items and raises a single Reset change.
        /// </summary>
        public void ResetRange(IEnumerable<T> items)
        {
            // Changing the protected Items list directly raises no per-item events, unlike the
            // collection's own Clear and Add.
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            // Reset makes listeners reread the whole list, since no per-item changes were
            // reported.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

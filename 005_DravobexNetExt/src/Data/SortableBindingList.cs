/*
 * A BindingList<T> that sorts its items in place by any public property and finds an item by
 * property value. Sorting works on the List<T> returned by the converter, then raises a Reset
 * event so bound controls reload. The sort property, direction and sorted flag are kept for the
 * IsSorted, SortProperty and SortDirection overrides.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Dravobex.NetExt.Data {
    public class SortableBindingList<T> : BindingList<T> {
        private PropertyDescriptor sortPropertyValue;
        private ListSortDirection sortDirectionValue;
        private ConvertToList converter;
        private bool isSortedValue;
        protected override bool IsSortedCore {
            get { return isSortedValue; }
        }

        protected override ListSortDirection SortDirectionCore {
            get { return sortDirectionValue; }
        }

        protected override PropertyDescriptor SortPropertyCore {
            get { return sortPropertyValue; }
        }

        protected override bool SupportsSearchingCore {
            get { return true; }
        }

        protected override bool SupportsSortingCore {
            get { return true; }
        }

        /// <summary>
        /// Turns the wrapped item list into a List&lt;T&gt; that can be sorted in place; the public
        /// constructor returns the same list it wrapped.
        /// </summary>
        internal delegate List<T> ConvertToList(IList<T> items);

        internal SortableBindingList(IList<T> list, ConvertToList converter) : base(list) {
            this.converter = converter;
        }

        /// <summary>
        /// BindingList wraps the given list rather than copying it, so sorting the List&lt;T&gt;
        /// reorders the items this binding list shows.
        /// </summary>
        public SortableBindingList(List<T> list) : this(list, (e) => list) { }
        public SortableBindingList() : this(new List<T>()) { }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction) {
            // The new property and direction are stored even if no sort then happens; IsSortedCore
            // turns true only after a sort succeeds.
            isSortedValue = false;
            sortPropertyValue = property;
            sortDirectionValue = direction;

            List<T> list = converter(this.Items);

            // A null property, or a converter that returns null, leaves the list unsorted and
            // raises no event.
            if(list != null && property != null) {
                list.Sort(new PropertyComparer<T>(property, direction));
                isSortedValue = true;
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        public int Find(string property, object key) {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(T));
            // Property names match ignoring case; an unknown name returns -1 without searching.
            PropertyDescriptor pd = pdc.Find(property, true);

            if(pd == null) return -1;

            return this.FindCore(pd, key);
        }

        protected override int FindCore(PropertyDescriptor prop, object key) {
            if(key != null) {
                // A linear search returns the first index whose property value Equals the key; a
                // null key returns -1 at once.
                PropertyInfo propInfo = typeof(T).GetProperty(prop.Name);
                for(int i = 0; i < this.Count; ++i) {
                    if(propInfo.GetValue(this.Items[i], null).Equals(key)) {
                        return i;
                    }
                }
            }

            return -1;
        }

        public void RemoveSort() {
            this.RemoveSortCore();
        }

        /// <summary>
        /// Only clears the sort state; the items keep their sorted order.
        /// </summary>
        protected override void RemoveSortCore() {
            sortPropertyValue = null;
            isSortedValue = false;
        }

        private class PropertyComparer<T1> : IComparer<T1> {
            private ListSortDirection sortDirection;
            private PropertyInfo propertyInfo;

            public PropertyComparer(PropertyDescriptor property, ListSortDirection direction) {
                propertyInfo = typeof(T1).GetProperty(property.Name);
                sortDirection = direction;
            }

            public int Compare(T1 obj1, T1 obj2) {
                // Descending order negates the ascending result: 3 against 5 gives -1 ascending
                // and 1 descending.
                return Compare(propertyInfo.GetValue(obj1, null), propertyInfo.GetValue(obj2, null)) * (sortDirection == ListSortDirection.Ascending ? 1 : -1);
            }

            /// <summary>
            /// Values that implement IComparable decide for themselves. Otherwise null sorts before
            /// non-null, equal objects give 0, and the rest compare by ToString.
            /// </summary>
            private int Compare(object obj1, object obj2) {
                IComparable comparable = obj1 as IComparable;
                if(comparable != null) return comparable.CompareTo(obj2);

                if(obj1 == null && obj2 == null) return 0;
                if(obj1 == null) return -1;
                if(obj2 == null) return 1;

                if(obj1.Equals(obj2)) return 0;

                return (obj1.ToString().CompareTo(obj2.ToString()));
            }
        }
    }
}

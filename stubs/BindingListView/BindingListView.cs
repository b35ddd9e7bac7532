// Stand-in for the BindingListView library (Equin.ApplicationFramework): a bindable, sortable
// view over a list whose rows are ObjectView<T> wrappers, with only the members the program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Equin.ApplicationFramework
{
    /// <summary>One row of a BindingListView: the wrapped object, exposing its properties for binding.</summary>
    public class ObjectView<T> : ICustomTypeDescriptor
    {
        public T Object { get; private set; }

        public ObjectView(T obj)
        {
            Object = obj;
        }

        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(Object, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(Object, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(Object, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(Object, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(Object, true); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(Object, true); }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(Object, editorBaseType, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(Object, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(Object, attributes, true); }
        public PropertyDescriptorCollection GetProperties() { return BindingListView<T>.ItemProperties(); }
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return BindingListView<T>.ItemProperties(); }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }

    /// <summary>A list of objects shown through ObjectView rows; sorting by a column reorders the view.</summary>
    public class BindingListView<T> : BindingList<ObjectView<T>>, ITypedList
    {
        private bool sorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// This stub copies the list into new wrappers, so later changes to the source list never
        /// reach the view. The library's view is built over the source list and follows its
        /// changes.
        /// </summary>
        public BindingListView(IList<T> list) : base(list.Select(o => new ObjectView<T>(o)).ToList())
        {
        }

        /// <summary>The properties of T, read through the row's wrapped object.</summary>
        internal static PropertyDescriptorCollection ItemProperties()
        {
            return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(typeof(T)).Cast<PropertyDescriptor>().Select(p => (PropertyDescriptor)new ViewProperty(p)).ToArray());
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) { return ItemProperties(); }
        public string GetListName(PropertyDescriptor[] listAccessors) { return typeof(T).Name; }

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return sorted; } }
        protected override PropertyDescriptor SortPropertyCore { get { return sortProperty; } }
        protected override ListSortDirection SortDirectionCore { get { return sortDirection; } }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<ObjectView<T>> rows = Items.ToList();
            Comparison<ObjectView<T>> compare = (a, b) => Comparer<object>.Default.Compare(prop.GetValue(a), prop.GetValue(b));
            rows.Sort(direction == ListSortDirection.Ascending ? compare : (a, b) => compare(b, a));
            RaiseListChangedEvents = false;
            ClearItems();
            foreach (ObjectView<T> row in rows) Add(row);
            RaiseListChangedEvents = true;
            sorted = true;
            sortProperty = prop;
            sortDirection = direction;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // This stub only clears the flag, and the rows keep their sorted order. In the
            // library, removing the sort restores the source list's order.
            sorted = false;
        }

        private class ViewProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;

            public ViewProperty(PropertyDescriptor inner) : base(inner) { this.inner = inner; }

            private static object Target(object component) { var view = component as ObjectView<T>; return view != null ? view.Object : component; }

            public override Type ComponentType { get { return typeof(ObjectView<T>); } }
            public override bool IsReadOnly { get { return inner.IsReadOnly; } }
            public override Type PropertyType { get { return inner.PropertyType; } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return inner.GetValue(Target(component)); }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { inner.SetValue(Target(component), value); }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}

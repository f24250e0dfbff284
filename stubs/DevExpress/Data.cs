// Stand-in of DevExpress WinForms (DevExpress.Data): summary kinds, sort orders and the events of
// custom summaries and of the selection.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }

    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum CustomSummaryProcess { Start, Calculate, Finalize }

    /// <summary>
    /// One step of a custom summary: Start once, Calculate once per row (RowHandle, FieldValue),
    /// Finalize once; TotalValue is carried from step to step and is the summary's value at the end.
    /// </summary>
    public class CustomSummaryEventArgs : EventArgs
    {
        private readonly Func<int, string, object> _getValue;

        internal CustomSummaryEventArgs(object item, Func<int, string, object> getValue)
        {
            Item = item;
            _getValue = getValue;
            RowHandle = -1;
        }

        public object Item { get; }
        public CustomSummaryProcess SummaryProcess { get; internal set; }
        public int RowHandle { get; internal set; }
        public object FieldValue { get; internal set; }
        public object TotalValue { get; set; }

        /// <summary>The value of another field in the row being calculated.</summary>
        public object GetValue(string fieldName)
        {
            return _getValue(RowHandle, fieldName);
        }
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

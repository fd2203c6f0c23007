// Stand-in for the DevExpress WPF grid (DevExpress.Xpf.Grid), a commercial library that no
// package registry here serves. Only the members that lorlano's windows use, shown through
// WPF's own DataGrid: the rows in the given columns (or the table's own columns when none are
// given), and a column whose EditSettings has a ButtonInfo shows a button that focuses its row
// and raises the ButtonInfo's Click.
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]

namespace DevExpress.Xpf.Grid
{
    public class GridControl : ContentControl
    {
        private readonly DataGrid grid = new DataGrid { IsReadOnly = true, CanUserAddRows = false, SelectionMode = DataGridSelectionMode.Single };
        private object itemsSource;

        public Collection<GridColumn> Columns { get; } = new Collection<GridColumn>();

        public TableView View { get; set; }

        public GridControl()
        {
            Content = grid;
        }

        public object ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                if (grid.Columns.Count == 0)
                {
                    foreach (GridColumn column in Columns)
                    {
                        grid.Columns.Add(CreateColumn(column));
                    }
                }
                grid.AutoGenerateColumns = Columns.Count == 0;
                if (View != null && View.AutoWidth)
                {
                    grid.ColumnWidth = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
                DataTable table = value as DataTable;
                grid.ItemsSource = table != null ? table.DefaultView : (IEnumerable)value;
            }
        }

        /// <summary>
        /// Gives the cell value's plain ToString, without the display formatting DevExpress
        /// applies. When the selected item is not a DataRowView, it gives an empty string.
        /// </summary>
        public string GetFocusedRowCellDisplayText(string fieldName)
        {
            DataRowView row = grid.SelectedItem as DataRowView;
            return row == null ? string.Empty : row[fieldName].ToString();
        }

        private DataGridColumn CreateColumn(GridColumn column)
        {
            DataGridColumn result;
            ButtonInfo button = column.EditSettings == null ? null : column.EditSettings.Buttons.FirstOrDefault();
            if (button == null)
            {
                result = new DataGridTextColumn { Binding = new Binding(column.FieldName) };
            }
            else
            {
                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Button));
                factory.SetBinding(ContentControl.ContentProperty, new Binding(column.FieldName));
                factory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
                {
                    grid.SelectedItem = ((FrameworkElement)sender).DataContext;
                    button.RaiseClick(sender, e);
                }));
                result = new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = factory } };
            }
            result.Header = column.Header;
            result.Visibility = column.Visible ? Visibility.Visible : Visibility.Collapsed;
            return result;
        }
    }

    public class GridColumn
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public bool Visible { get; set; } = true;
        public ButtonEditSettings EditSettings { get; set; }
    }

    public class TableView
    {
        public bool AutoWidth { get; set; }
        /// <summary>
        /// ShowGroupPanel is stored but never read here, so no group panel appears either way. In
        /// DevExpress, this property shows or hides the group panel.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
    }
}

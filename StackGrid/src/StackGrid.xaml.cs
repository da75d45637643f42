/*
 * Lays out the children of an inner grid in row-major order across a set number of columns.
 * Content declared in XAML goes straight into that grid. Setting ColumnCount rebuilds the column
 * and row definitions and reassigns each child's cell through Render. Adding or removing children
 * later does not lay them out again until Render is called.
 */
using System.Windows;

using System.Windows.Controls;
using System.Windows.Markup;

namespace StackGrid
{
    /// <summary>
    /// Interaction logic for StackGrid.xaml
    /// </summary>
    [ContentProperty("Children")]
    public partial class StackGrid : UserControl
    {
        private int m_columnCount;


        /// <summary>
        /// Exposes the inner grid's collection, so XAML content is added to it directly.
        /// </summary>
        public UIElementCollection Children
        {
            get { return m_grid.Children; }
        }

        public int ColumnCount
        {
            get { return m_columnCount; }
            // Every assignment lays the grid out again, even when the value is unchanged.
            set { m_columnCount = value; Render(); }
        }
        public StackGrid()
        {
            InitializeComponent();
        }
        public void Render()
        {
            setColumnCount(m_columnCount);

            float totalRows = (float)m_grid.Children.Count / m_columnCount;

            // Rounds up: 7 children over 3 columns gives 2.33, which truncates to 2 and is then
            // raised to 3.
            int rows = (int)totalRows;
            if(rows < totalRows)
            {
                rows++;
            }
            setRowCount(rows);

            int currentColumn = 0;
            int currentRow = 0;
            // Fills each row left to right and then wraps, so with 7 children and 3 columns the
            // seventh goes to row 2, column 0.
            foreach (UIElement child  in m_grid.Children)
            {
                Grid.SetColumn(child, currentColumn);
                Grid.SetRow(child, currentRow);

                currentColumn++;

                if (currentColumn == m_columnCount)
                {
                    currentColumn = 0;
                    currentRow++;
                }
            }
        }

        private void setColumnCount(int columnCount)
        {
            // Clearing first stops definitions from piling up over repeated renders.
            m_grid.ColumnDefinitions.Clear();
            for(int i=0; i<columnCount; i++)
            {
                m_grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }
        private void setRowCount(int count)
        {
            m_grid.RowDefinitions.Clear();
            for(int i=0; i<count; i++)
            {
                m_grid.RowDefinitions.Add(new RowDefinition());
            }
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;

namespace StackGridExample
{
    // A window with seven buttons in a StackGrid of three columns (three rows). WPF: runs on Windows.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            StackGrid.StackGrid grid = new StackGrid.StackGrid();
            for (int i = 1; i <= 7; i++)
            {
                grid.Children.Add(new Button() { Content = "Button " + i, Margin = new Thickness(4) });
            }
            // Setting ColumnCount lays out the children that are there.
            grid.ColumnCount = 3;

            new Application().Run(new Window() { Title = "StackGrid", Width = 400, Height = 200, Content = grid });
        }
    }
}

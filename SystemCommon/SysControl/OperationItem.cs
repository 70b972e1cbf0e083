using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 操作项: a button showing an icon (OperationPath, path markup) and a title. Its Click bubbles
    /// with the item as OriginalSource; a page acts on it by Title. Setting Content replaces the icon and title.
    /// </summary>
    public class OperationItem : Button
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(OperationItem));

        public static readonly DependencyProperty OperationPathProperty =
            DependencyProperty.Register("OperationPath", typeof(Geometry), typeof(OperationItem));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Geometry OperationPath
        {
            get { return (Geometry)GetValue(OperationPathProperty); }
            set { SetValue(OperationPathProperty, value); }
        }

        public OperationItem()
        {
            HorizontalContentAlignment = HorizontalAlignment.Left;
            var icon = new Path { Width = 32, Height = 32, Margin = new Thickness(8), Stretch = Stretch.Uniform };
            icon.SetBinding(Path.DataProperty, new Binding("OperationPath") { Source = this });
            icon.SetBinding(Shape.FillProperty, new Binding("Foreground") { Source = this });
            var title = new TextBlock { FontSize = 24, VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this });
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(icon);
            panel.Children.Add(title);
            Content = panel;
        }
    }
}

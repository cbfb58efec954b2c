/*
 * Stand-in for the BusyIndicator control of the Extended WPF Toolkit (not served by any registry
 * here); compiled into the program. While IsBusy is set it covers its content with a grey layer
 * that shows BusyContent and catches the mouse clicks.
 */
namespace Xceed.Wpf.Toolkit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        /// <summary>
        /// BusyContent defaults to null in this stub, so the grey layer shows no text unless it is
        /// set; the toolkit's own control defaults it to a "Please wait..." message.
        /// </summary>
        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(BusyIndicator), new PropertyMetadata(null));

        public BusyIndicator()
        {
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));

            FrameworkElementFactory message = new FrameworkElementFactory(typeof(ContentPresenter));
            message.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            message.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            message.SetBinding(ContentPresenter.ContentProperty, new Binding("BusyContent") { RelativeSource = RelativeSource.TemplatedParent });

            FrameworkElementFactory layer = new FrameworkElementFactory(typeof(Border));
            layer.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0xC0, 0xE0, 0xE0, 0xE0)));
            layer.SetBinding(VisibilityProperty, new Binding("IsBusy") { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            layer.AppendChild(message);

            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(layer);
            this.Template = new ControlTemplate(typeof(BusyIndicator)) { VisualTree = grid };
        }

        public bool IsBusy
        {
            get { return (bool)this.GetValue(IsBusyProperty); }
            set { this.SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return this.GetValue(BusyContentProperty); }
            set { this.SetValue(BusyContentProperty, value); }
        }
    }
}

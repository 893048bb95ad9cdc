// A small working replacement for Xceed.Wpf.Toolkit's WatermarkTextBox, which the package registry does not
// serve: a TextBox that shows its Watermark text, greyed, while its Text is empty.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null, OnWatermarkChanged));

        private WatermarkAdorner _adorner;

        public WatermarkTextBox()
        {
            Loaded += WatermarkTextBox_Loaded;
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            _adorner?.InvalidateVisual();
        }

        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WatermarkTextBox)d)._adorner?.InvalidateVisual();
        }

        private void WatermarkTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (_adorner == null && layer != null)
            {
                _adorner = new WatermarkAdorner(this);
                layer.Add(_adorner);
            }
        }

        private class WatermarkAdorner : Adorner
        {
            private readonly WatermarkTextBox _textBox;

            public WatermarkAdorner(WatermarkTextBox textBox) : base(textBox)
            {
                _textBox = textBox;
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // In this stub the watermark stays drawn while the box has focus and its text is
                // empty, unlike Xceed's control, which hides it on focus by default. A non-text
                // Watermark is drawn as its ToString() text rather than shown as content.
                if (!string.IsNullOrEmpty(_textBox.Text) || _textBox.Watermark == null)
                {
                    return;
                }
                FormattedText text = new FormattedText(_textBox.Watermark.ToString(), CultureInfo.CurrentUICulture,
                    _textBox.FlowDirection, new Typeface(_textBox.FontFamily, _textBox.FontStyle, _textBox.FontWeight, _textBox.FontStretch),
                    _textBox.FontSize, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                Thickness padding = _textBox.Padding;
                Thickness border = _textBox.BorderThickness;
                double top = (_textBox.VerticalContentAlignment == VerticalAlignment.Center)
                    ? (_textBox.ActualHeight - text.Height) / 2
                    : border.Top + padding.Top;
                drawingContext.DrawText(text, new Point(border.Left + padding.Left + 2, top));
            }
        }
    }
}

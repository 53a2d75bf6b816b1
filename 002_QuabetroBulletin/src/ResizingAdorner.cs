/*
 * Draws a handle on the bottom-right corner of the image selected in the bulletin editor; dragging
 * the handle sets the image's width and height.
 */
namespace Quabetro.Bulletin
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Resize handle for an element inside the rich text box.
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        private readonly VisualCollection visualChildren;
        private readonly Thumb bottomRight;

        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.bottomRight = new Thumb { Cursor = Cursors.SizeNWSE, Width = 10, Height = 10, Background = Brushes.Black };
            this.bottomRight.DragDelta += this.BottomRightDragDelta;
            this.visualChildren = new VisualCollection(this) { this.bottomRight };
        }

        protected override int VisualChildrenCount
        {
            get { return this.visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.bottomRight.Arrange(new Rect(finalSize.Width - 5, finalSize.Height - 5, 10, 10));
            return finalSize;
        }

        private void BottomRightDragDelta(object sender, DragDeltaEventArgs e)
        {
            var element = (FrameworkElement)this.AdornedElement;
            element.Width = Math.Max(element.ActualWidth + e.HorizontalChange, 10);
            element.Height = Math.Max(element.ActualHeight + e.VerticalChange, 10);
        }
    }
}

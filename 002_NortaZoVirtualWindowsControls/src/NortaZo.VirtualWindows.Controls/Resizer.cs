/*
 * Resizes TargetElement from the edges chosen by Direction, reusing the inherited CanDrag gating
 * and PositionTransform. Dragging a left or top edge also shifts the element by the same amount,
 * so the opposite edge stays where it was.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace NortaZo.VirtualWindows.Controls
{
    public class Resizer : Repositioner
    {
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction",
            typeof(ResizeDirection), typeof(Resizer), new UIPropertyMetadata(ResizeDirection.Right));
        public ResizeDirection Direction
        {
            get { return (ResizeDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        static Resizer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Resizer),
                new FrameworkPropertyMetadata(typeof(Resizer)));
        }

        /// <summary>
        /// Replaces automatic (NaN) Width and Height with the rendered size, because the delta
        /// arithmetic below needs explicit numbers.
        /// </summary>
        protected override void OnDragStarted(DragStartedEventArgs e)
        {
            if (TargetElement != null)
            {
                if (Double.IsNaN(TargetElement.Width))
                {
                    TargetElement.Width = TargetElement.ActualWidth;
                }

                if (Double.IsNaN(TargetElement.Height))
                {
                    TargetElement.Height = TargetElement.ActualHeight;
                }
            }
        }

        /// <summary>
        /// Replaces the base move entirely; only the left and top edges move the element. Example
        /// with Direction Left, width 200 and MinWidth 150: a horizontal change of -30 gives width
        /// 230 and an X shift of -30. A change of +80 would give 120, which is clamped to 150 with
        /// no shift at all.
        /// </summary>
        protected override void OnDragDelta(DragDeltaEventArgs e)
        {
            if (TargetElement != null)
            {
                var offsetX = 0d;
                var offsetY = 0d;
                var width = TargetElement.Width;
                var height = TargetElement.Height;
                // An unset (NaN) minimum counts as zero, so the size can shrink to nothing.
                var minWidth = Double.IsNaN(TargetElement.MinWidth) ? 0 : TargetElement.MinWidth;
                var minHeight = Double.IsNaN(TargetElement.MinHeight) ? 0 : TargetElement.MinHeight;

                var direction = Direction;

                if ((direction & ResizeDirection.Left) != 0)
                {
                    width -= e.HorizontalChange;
                    offsetX = e.HorizontalChange;
                }

                if ((direction & ResizeDirection.Top) != 0)
                {
                    height -= e.VerticalChange;
                    offsetY = e.VerticalChange;
                }

                if ((direction & ResizeDirection.Right) != 0)
                {
                    width += e.HorizontalChange;
                }

                if ((direction & ResizeDirection.Bottom) != 0)
                {
                    height += e.VerticalChange;
                }

                // Clamping discards the whole shift for that axis rather than a partial one.
                if (width < minWidth)
                {
                    width = minWidth;
                    offsetX = 0;
                }

                if (height < minHeight)
                {
                    height = minHeight;
                    offsetY = 0;
                }

                TargetElement.Width = width;
                TargetElement.Height = height;

                // The shift goes through this Resizer's own transform on the target, not through
                // any Repositioner attached to the same element.
                PositionTransform.X += offsetX;
                PositionTransform.Y += offsetY;
            }
        }
    }
}

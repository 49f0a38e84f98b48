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

        protected override void OnDragDelta(DragDeltaEventArgs e)
        {
            if (TargetElement != null)
            {
                var pd_x = 0d;
                var pd_y = 0d;
                var ewidth = TargetElement.Width;
                var eheigth = TargetElement.Height;
                var emin_x = Double.IsNaN(TargetElement.MinWidth) ? 0 : TargetElement.MinWidth;
                var emin_y = Double.IsNaN(TargetElement.MinHeight) ? 0 : TargetElement.MinHeight;

                int rDir = (int)Direction;

                if ((rDir & (int)ResizeDirection.Left) != 0)
                {
                    ewidth -= e.HorizontalChange;
                    pd_x = e.HorizontalChange;
                }

                if ((rDir & (int)ResizeDirection.Top) != 0)
                {
                    eheigth -= e.VerticalChange;
                    pd_y = e.VerticalChange;
                }

                if ((rDir & (int)ResizeDirection.Right) != 0)
                {
                    ewidth += e.HorizontalChange;
                }

                if ((rDir & (int)ResizeDirection.Bottom) != 0)
                {
                    eheigth += e.VerticalChange;
                }

                if (ewidth < emin_x)
                {
                    ewidth = emin_x;
                    pd_x = 0;
                }

                if (eheigth < emin_y)
                {
                    eheigth = emin_y;
                    pd_y = 0;
                }

                TargetElement.Width = ewidth;
                TargetElement.Height = eheigth;

                PositionTransform.X += pd_x;
                PositionTransform.Y += pd_y;
            }
        }
    }
}

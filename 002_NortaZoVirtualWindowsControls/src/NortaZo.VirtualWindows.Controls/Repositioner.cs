/*
 * Provides a Thumb-based handle that moves another element by dragging and runs a command on
 * double-click. Setting TargetElement inserts this handle's own TranslateTransform into that
 * element's RenderTransform, and each drag delta is added to that transform, so the element shifts
 * visually without changing its layout slot. The private Thumb event handlers forward to protected
 * virtual methods only while CanDrag is true, which lets subclasses such as Resizer replace the
 * movement logic.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;

using NortaZo.VirtualWindows.Controls.Tools;
using System.Windows.Media;

namespace NortaZo.VirtualWindows.Controls
{
    public class Repositioner : Thumb, ICommandSource
    {
        public static readonly DependencyProperty TargetElementProperty = DependencyProperty.Register("TargetElement",
            typeof(FrameworkElement), typeof(Repositioner), new UIPropertyMetadata(null, OnTargetElementChanged));
        public FrameworkElement TargetElement
        {
            get { return (FrameworkElement)GetValue(TargetElementProperty); }
            set { SetValue(TargetElementProperty,value); }
        }

        private static void OnTargetElementChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Repositioner thisControl = sender as Repositioner;

            if (thisControl != null)
            {
                thisControl.OnTargetElementChanged(e.OldValue as FrameworkElement, e.NewValue as FrameworkElement);
            }
        }

        /// <summary>
        /// Created in the constructor and kept for the life of the control, so offsets accumulate
        /// across drags rather than resetting each time.
        /// </summary>
        private TranslateTransform _positionTransform;
        internal TranslateTransform PositionTransform
        {
            get { return _positionTransform; }
            set { _positionTransform = value; }
        }

        /// <summary>
        /// Attaches PositionTransform while keeping the target's existing transform. A
        /// TransformGroup gets it appended; a single transform is wrapped together with it in a new
        /// group. An element whose RenderTransform was never set holds the identity transform
        /// rather than null, so it normally takes the wrapping branch.
        /// </summary>
        protected virtual void OnTargetElementChanged(FrameworkElement oldValue, FrameworkElement newValue)
        {
            if (newValue != null)
            {
                if (newValue.RenderTransform == null)
                {
                    newValue.RenderTransform = PositionTransform;
                }
                else if (newValue.RenderTransform is TransformGroup)
                {
                    var group = newValue.RenderTransform as TransformGroup;
                    group.Children.Add(PositionTransform);
                }
                else
                {
                    var group = new TransformGroup();
                    group.Children.Add(newValue.RenderTransform);
                    group.Children.Add(PositionTransform);
                    newValue.RenderTransform = group;
                }
            }
        }

        /// <summary>
        /// Gates the started, delta and completed callbacks alike; defaults to true.
        /// </summary>
        public static readonly DependencyProperty CanDragProperty = DependencyProperty.Register("CanDrag",
            typeof(bool), typeof(Repositioner), new UIPropertyMetadata(true));
        public bool CanDrag
        {
            get { return (bool)GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }

        static Repositioner()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Repositioner),
                new FrameworkPropertyMetadata(typeof(Repositioner)));
        }

        public Repositioner()
            : base()
        {
            // Must exist before TargetElement can change or a drag can start, since both paths use
            // it without a null check.
            PositionTransform = new TranslateTransform();

            DragStarted += OnDragStarted;
            DragCompleted += OnDragCompleted;
            DragDelta += OnDragDelta;
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (CanDrag)
            {
                OnDragCompleted(e);
            }
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (CanDrag)
            {
                OnDragStarted(e);
            }
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (CanDrag)
            {
                OnDragDelta(e);
            }
        }

        protected virtual void OnDragCompleted(DragCompletedEventArgs e)
        {

        }

        protected virtual void OnDragStarted(DragStartedEventArgs e)
        {

        }

        /// <summary>
        /// Adds the pointer movement since the previous DragDelta, e.g. a move of 5 right and 3 up
        /// gives X += 5 and Y += -3. With no target the transform is left untouched.
        /// </summary>
        protected virtual void OnDragDelta(DragDeltaEventArgs e)
        {
            if (TargetElement != null)
            {
                PositionTransform.X += e.HorizontalChange;
                PositionTransform.Y += e.VerticalChange;
            }
        }

        #region Command

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public static readonly DependencyProperty CommandProperty =
                    DependencyProperty.Register("Command", typeof(ICommand), typeof(Repositioner),
                    new UIPropertyMetadata(null));

        #endregion

        #region CommandParameter

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        public static readonly DependencyProperty CommandParameterProperty =
                DependencyProperty.Register("CommandParameter", typeof(object), typeof(Repositioner),
                    new UIPropertyMetadata(null));
        #endregion

        #region CommandTarget

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
        public static readonly DependencyProperty CommandTargetProperty =
                DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(Repositioner),
                    new UIPropertyMetadata(null));

        #endregion

        /// <summary>
        /// Because this is the preview phase, a double-click on any child of the handle also runs
        /// Command, with this control as source and default routed target.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);

            CommandHelper.ExecuteCommandSource(this);
        }
    }
}

/*
 * Implements a window-like content control that lives as a child of a Panel and can be brought to
 * front, maximized to fill the panel, minimized, restored or closed. WindowState changes drive the
 * private state methods. Leaving Normal takes a snapshot of the size, RenderTransform and the
 * CanMove/CanResize flags. Maximize binds the size to the panel and cancels the layout offset, and
 * returning to Normal puts the snapshot back. OperationCommand maps string parameters to these
 * operations so buttons can bind to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace NortaZo.VirtualWindows.Controls
{
    public class VirtualWindow : ContentControl
    {
        /// <summary>
        /// Snapshot of CanResize and CanMove taken by StoreNormalState, needed because Maximize
        /// forces both to false.
        /// </summary>
        private bool _normalCanResize;
        private bool _normalCanMove;

        #region Title Property

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string),
            typeof(VirtualWindow), new UIPropertyMetadata(String.Empty));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion

        #region Icon Property

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon",
            typeof(ImageSource), typeof(VirtualWindow), new UIPropertyMetadata(null));

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion

        #region HasShadow Property

        public static readonly DependencyProperty HasShadowProperty = DependencyProperty.Register("HasShadow",
            typeof(bool), typeof(VirtualWindow), new UIPropertyMetadata(true));

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        #endregion

        #region CaptionForeground Property

        public static readonly DependencyProperty CaptionForegroundProperty = DependencyProperty.Register("CaptionForeground",
            typeof(Brush), typeof(VirtualWindow), new UIPropertyMetadata(Brushes.White));

        public Brush CaptionForeground
        {
            get { return (Brush)GetValue(CaptionForegroundProperty); }
            set { SetValue(CaptionForegroundProperty, value); }
        }

        #endregion

        #region WindowState Property

        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register("WindowState",
            typeof(WindowState), typeof(VirtualWindow), new UIPropertyMetadata(WindowState.Normal, OnWindowStateChanged));

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        private static void OnWindowStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var thisWindow = sender as VirtualWindow;

            if (thisWindow != null)
            {
                thisWindow.OnWindowStateChanged((WindowState)e.OldValue, (WindowState)e.NewValue);
            }
        }

        /// <summary>
        /// A snapshot is taken only when leaving Normal. A sequence Normal, Minimized, Maximized
        /// therefore keeps the state from before minimizing instead of overwriting it. Minimized
        /// changes nothing here beyond that snapshot.
        /// </summary>
        private void OnWindowStateChanged(WindowState oldValue, WindowState newValue)
        {
            switch (newValue)
            {
                case WindowState.Normal:
                    RestoreNormalState();
                    break;
                case WindowState.Maximized:
                    Maximize(oldValue);
                    break;
                case WindowState.Minimized:
                    if (oldValue == WindowState.Normal)
                        StoreNormalState();
                    break;
            }
        }

        #endregion

        #region CanMove Property

        public static readonly DependencyProperty CanMoveProperty = DependencyProperty.Register("CanMove",
            typeof(bool), typeof(VirtualWindow), new UIPropertyMetadata(true));

        public bool CanMove
        {
            get { return (bool)GetValue(CanMoveProperty); }
            set { SetValue(CanMoveProperty, value); }
        }

        #endregion

        #region CanResize Property

        public static readonly DependencyProperty CanResizeProperty = DependencyProperty.Register("CanResize",
            typeof(bool), typeof(VirtualWindow), new UIPropertyMetadata(true));

        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        #endregion

        #region WindowButtons Property

        public static readonly DependencyProperty WindowButtonsProperty = DependencyProperty.Register("WindowButtons",
            typeof(WindowButtons), typeof(VirtualWindow), new UIPropertyMetadata(WindowButtons.AllowAll));

        public WindowButtons WindowButtons
        {
            get { return (WindowButtons)GetValue(WindowButtonsProperty); }
            set { SetValue(WindowButtonsProperty, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set once in the constructor; accepts the strings Close, Max, Min and Reset as its
        /// parameter.
        /// </summary>
        public ICommand OperationCommand { get; private set; }

        #endregion

        static VirtualWindow()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(VirtualWindow),
                new FrameworkPropertyMetadata(typeof(VirtualWindow)));

            // Left and Top alignment keep a window inside a stretching panel such as a Grid at its
            // own size instead of filling the cell.
            FrameworkElement.HorizontalAlignmentProperty.OverrideMetadata(
                typeof(VirtualWindow),
                new FrameworkPropertyMetadata(HorizontalAlignment.Left));

            FrameworkElement.VerticalAlignmentProperty.OverrideMetadata(
                typeof(VirtualWindow),
                new FrameworkPropertyMetadata(VerticalAlignment.Top));
        }

        #region Fields

        /// <summary>
        /// Null when the parent is not a Panel. Close and bring-to-front then do nothing, and
        /// Maximize only takes the snapshot.
        /// </summary>
        private Panel OwnerPanel
        {
            get { return this.Parent as Panel; }
        }

        private Size _normalSize = new Size(); // Размер окна до развернутого состояния
        private Transform _normalTransform = null; // Трансформация окна до развернутого состояния

        #endregion

        public VirtualWindow()
        {
            OperationCommand = new WindowOperationCommand(this);
        }

        /// <summary>
        /// Removing the window from the panel's Children is the whole close; no event is raised.
        /// </summary>
        public void Close()
        {
            if (this.OwnerPanel != null)
            {
                this.OwnerPanel.Children.Remove(this);
            }
        }

        /// <summary>
        /// Данный метод устанавливает текущее окно вверх с остальными окнами
        /// </summary>
        /// <param name="e">Событие мыши</param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // Ends as the count of non-collapsed children minus one, the top z-index in a 0 to n-1
            // range.
            int maxZIndex = -1; // Переменная, которая укажет, какое zIndex нужно указать нажатому окну.

            Panel panel = this.OwnerPanel; // Получаем панель, где находится текущее окно
            if (panel == null)
                return;

            foreach (UIElement element in panel.Children)
            {
                if (element.Visibility != Visibility.Collapsed)
                    maxZIndex++;
            }
            // With only one visible child, the other children are raised by one; otherwise they
            // are lowered by one. Children sharing this window's old z-index are left unchanged.
            // Example: three visible windows at 0, 1 and 2; clicking the one at 0 sets it to 2 and
            // the others to 0 and 1.
            int addValue = (maxZIndex == 0) ? 1 : -1; // Указываем, следует ли ставить элемент вниз
                                                      // или вверх остальным
            int currentWindowZIndex = Panel.GetZIndex(this); // Записываем временную переменную

            foreach (UIElement element in panel.Children)
            {
                if (element == this)
                {
                    Panel.SetZIndex(this, maxZIndex);
                }
                else
                {
                    int elementZIndex = Panel.GetZIndex(element);
                    if (currentWindowZIndex != elementZIndex)
                    {
                        Panel.SetZIndex(element, elementZIndex + addValue);
                    }
                }
            }
        }

        /// <summary>
        /// Binding Width and Height to the panel's ActualWidth and ActualHeight keeps the window
        /// filling the panel while the panel resizes. The new TranslateTransform replaces the whole
        /// RenderTransform, drag offsets included, and moves the window to the panel's origin.
        /// </summary>
        private void Maximize(WindowState oldValue)
        {
            if (oldValue == WindowState.Normal)
                StoreNormalState();
            var owner = OwnerPanel;

            if (owner != null)
            {
                // The values before this point were saved by StoreNormalState and come back in
                // RestoreNormalState.
                HasShadow = false;
                CanMove = false;
                CanResize = false;

                var bind = new System.Windows.Data.Binding("ActualWidth");
                bind.Source = OwnerPanel;
                this.SetBinding(WidthProperty, bind);

                bind = new System.Windows.Data.Binding("ActualHeight");
                bind.Source = OwnerPanel;
                this.SetBinding(HeightProperty, bind);

                // The offset is read once, so a later layout change inside the panel does not
                // update the translation.
                var offset = VisualTreeHelper.GetOffset(this);

                RenderTransform = new TranslateTransform(-offset.X, -offset.Y);
            }
        }

        /// <summary>
        /// Puts back the transform with its drag offsets, drops the panel-size bindings, then
        /// reapplies the stored size and flags. The stored size comes from ActualWidth and
        /// ActualHeight, so a window that was auto-sized before maximizing has a fixed size
        /// afterwards.
        /// </summary>
        private void RestoreNormalState()
        {
            RenderTransform = _normalTransform;
            System.Windows.Data.BindingOperations.ClearBinding(this, WidthProperty);
            System.Windows.Data.BindingOperations.ClearBinding(this, HeightProperty);
            Width = _normalSize.Width;
            Height = _normalSize.Height;

            CanResize = _normalCanResize;
            CanMove = _normalCanMove;
        }

        private void StoreNormalState()
        {
            // Uses ActualWidth and ActualHeight rather than Width and Height, so an auto (NaN)
            // size still yields a number.
            _normalTransform = RenderTransform;
            _normalSize.Width = ActualWidth;
            _normalSize.Height = ActualHeight;

            _normalCanMove = CanMove;
            _normalCanResize = CanResize;
        }

        #region Classes

        /// <summary>
        /// The parameter is turned into a string and matched against four names; any other name is
        /// ignored. CanExecute is always true, so CanExecuteChanged has nothing to report and keeps
        /// no handlers.
        /// </summary>
        private class WindowOperationCommand : ICommand
        {
            private VirtualWindow _window = null;

            public WindowOperationCommand(VirtualWindow window)
            {
                _window = window;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object parameter)
            {
                string op = parameter.ToString();

                switch (op)
                {
                    case "Close": _window.Close(); break;
                    case "Max": _window.WindowState = System.Windows.WindowState.Maximized; break;
                    case "Min": _window.WindowState = System.Windows.WindowState.Minimized; break;
                    case "Reset": _window.WindowState = System.Windows.WindowState.Normal; break;
                    default: break;
                }
            }
        }

        #endregion
    }
}

using System.Windows;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Controls;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Represents a split button control.
    /// </summary>
    public class SplitButton : ComboBox
    {
        // Delegates...
        public event RoutedEventHandler ContentClick;

        //**
        //** Constructor
        //**
        static SplitButton()
        {
            // Makes WPF look up the default style keyed by SplitButton rather than ComboBox. A
            // theme must define that style for the control to get a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButton), new FrameworkPropertyMetadata(typeof(SplitButton)));
        }

        /// <summary>
        /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call 
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method 
        /// is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template must hold a ToggleButton named ContentButton, or the cast or the
            // handler attachment throws. In design mode no handler is attached.
            base.OnApplyTemplate();

            // Check
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Retrive items
            ToggleButton btnContent = (ToggleButton)SearchFrameworkElement("ContentButton");

            // Create relays...
            btnContent.Click += new RoutedEventHandler(ContentButton_Click);
        }

        /// <summary>
        /// Handles the Click event of the ContentButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ContentButton_Click(object sender, RoutedEventArgs e)
        {
            // Raised only for the content part, passing the toggle button's routed event args on.
            if (ContentClick != null)
                ContentClick(this, e);
        }

        /// <summary>
        /// Searches any name within the visualtree.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <returns>Returns the named framework element, otherwise <c>null</c>.</returns>
        private object SearchFrameworkElement(string name)
        {
            // Looks in the template first, then falls back to the control's own name scope.
            object child = Template.FindName(name, this);
            if (child != null)
                return child;

            return FindName(name);
        }
    }
}

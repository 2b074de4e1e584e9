/*
 * Dialog control that shows two lines of text at a caller-given width, and relies on its child
 * window decorator to show it on a desktop and to close it when OK is clicked.
 */
namespace TorleLin.Helper.WPF
{
	using System.Windows;
    using System.Windows.Controls;

    public partial class MessageDialog : UserControl
	{
		#region Constructors
		
        public MessageDialog(string message, string message2, int width)
		{
			this.InitializeComponent();
            lblText.Text = message;
            lblText2.Text = message2;
            this.Width = width;

            // OK starts disabled and is enabled only when the decorator raises VisuallyReady, so
            // the button cannot close the dialog before the decorator reports it ready.
            btnOk.IsEnabled = false;

            childWindowDecorator.VisuallyReady += childWindowDecorator_VisuallyReady;
		}
		#endregion
		
		private void childWindowDecorator_VisuallyReady(object sender, System.EventArgs e)
        {
            btnOk.IsEnabled = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.childWindowDecorator.Close();
        }

        public void ShowDialog(Desktop container, ChildWindowDialogClosedHandler handler)
        {
            this.childWindowDecorator.ShowDialog(container, handler);
        }

        public void ShowDialog(Desktop container)
        {
            this.childWindowDecorator.ShowDialog(container);
        }
	}
}

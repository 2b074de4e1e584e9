namespace TorleLin.Helper.WPF
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class QuestionDialog : UserControl
    {
        #region Enums

        public enum QuestionDialogType
        {
            OkCancel
        }

        #endregion

        #region Private Fields

        private bool _isOkYes = false;
        private string _value;

        #endregion

        #region Constructors

        /// <summary>
        /// With a null value no text box is shown, and the dialog only asks. Otherwise the text
        /// box starts with the value, and value2 is shown below it.
        /// </summary>
        public QuestionDialog(QuestionDialogType type, string message, string message2, string value, string value2, int width)
        {
            this.InitializeComponent();
            lblText.Text = message;
            lblText2.Text = message2;
            _value = value;
            txtValue.Text = value;
            lblValue2.Text = value2;
            this.Width = width;

            if (value == null)
            {
                staValue.Visibility = Visibility.Collapsed;
            }

            // The buttons stay disabled until the decorator raises VisuallyReady, so the dialog
            // cannot be answered before it is shown.
            btnOk.IsEnabled = false;
            btnCancel.IsEnabled = false;

            childWindowDecorator.VisuallyReady += childWindowDecorator_VisuallyReady;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only after OK was pressed.
        /// </summary>
        public bool IsOkYes
        {
            get { return _isOkYes; }
        }

        /// <summary>
        /// The value given to the constructor, replaced by the text box's text when OK is pressed.
        /// </summary>
        public string Value
        {
            get { return _value; }
        }

        #endregion

        #region Event Handlers

        private void childWindowDecorator_VisuallyReady(object sender, System.EventArgs e)
        {
            btnOk.IsEnabled = true;
            btnCancel.IsEnabled = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            _isOkYes = true;

            if (_value != null)
            {
                _value = txtValue.Text;
            }

            this.childWindowDecorator.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.childWindowDecorator.Close();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The decorator does the showing, and it receives the handler.
        /// </summary>
        public void ShowDialog(Desktop container, ChildWindowDialogClosedHandler handler)
        {
            this.childWindowDecorator.ShowDialog(container, handler);
        }

        #endregion
    }
}

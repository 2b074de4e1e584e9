/*
 * Lets the user pick tags for an IntellisenseTextBox from a list of checkboxes. On construction,
 * the box's current text and the keys of its selected intellisense database are merged into one
 * alphabetical list, and tags already present in the text start checked. OK closes the window and
 * writes the checked tags back to the box; Cancel only closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorleLin.Helper.WPF;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Interaktionslogik für IntellisenseTagsDialog.xaml
    /// </summary>
    public partial class IntellisenseTagsDialog : UserControl
    {
        private IntellisenseTextBox _textBox;

        public IntellisenseTagsDialog(IntellisenseTextBox textBox)
        {
            InitializeComponent();

            _textBox = textBox;

            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

            Initialize();
        }

        /// <summary>
        /// Builds a map from tag to initial checked state, then fills lstChoices in sorted order.
        /// Example: text "b; a,b" with database keys {a, c} gives a and b checked and c unchecked,
        /// listed as a, b, c.
        /// </summary>
        private void Initialize()
        {
            // Create Tags Table
            Dictionary<String, Boolean> tags = new Dictionary<string, bool>();

            // Both ';' and ',' count as separators. Each part is trimmed before use, so " a" and
            // "a" become the same tag, and repeats are added only once.
            String[] parts = _textBox.Text.Trim().Split(';', ',');

            foreach (String part in parts)
            {
                
                if (!tags.ContainsKey(part.Trim()))
                {
                    tags.Add(part.Trim(), true);
                }
            }

            // Database keys only add tags the text didn't already contain, so a key that is also
            // in the text keeps its checked state.
            foreach (String key in _textBox.IntellisenseManager.Databases[_textBox.DatabaseIndex].Keys)
            {
                if (!tags.ContainsKey(key))
                {
                    tags.Add(key, false);
                }
            }

            // Order Tags Alphabetically
            List<String> orderedTags = new List<String>(tags.Keys);
            orderedTags.Sort();

            // Fill listbox with checkboxes
            foreach (String tag in orderedTags)
            {
                // Splitting empty text, or text such as "a;;b", yields empty parts; these are
                // dropped here rather than shown as blank checkboxes.
                if (tag.Length < 1)
                {
                    continue;
                }

                ListBoxItem item = new ListBoxItem();
                CheckBox checkBox = new CheckBox();

                checkBox.Content = tag;
                item.Content = checkBox;

                // Check if item is checked
                if (tags[tag])
                {
                    checkBox.IsChecked = true;
                }

                lstChoices.Items.Add(item);
            }

            
        }

        /// <summary>
        /// The new text is rebuilt from the list, so it follows the list's alphabetical order and
        /// always uses ';' as the separator. With a and b checked the result is "a;b", and with
        /// nothing checked it is "". Unchecking a tag removes it from the text.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            childWindowDecorator.Close();

            // Create new Tags String
            String tags = "";

            // Loop through all Checkboxes and see if they are checked
            foreach(ListBoxItem item in lstChoices.Items)
            {
                CheckBox checkBox = item.Content as CheckBox;

                if (checkBox.IsChecked == true)
                {
                    String content = (checkBox.Content as String);
                    
                    // Expand the Input String
                    if (tags.Length > 0)
                    {
                         tags += ";";
                    }

                    tags += content;
                }
            }


            _textBox.UpdateTextFromDialog(tags);
        }

        /// <summary>
        /// Closes without touching the text box, so any checkbox changes are discarded.
        /// </summary>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            childWindowDecorator.Close();
        }

        public void ShowDialog(Desktop container)
        {
            childWindowDecorator.ShowDialog(container);
        }
    }
}

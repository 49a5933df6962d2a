/*
 * Yes/No confirmation before a share button is deleted. Setting DialogResult closes the modal
 * window and becomes ShowDialog's return value; closing without it yields false.
 */
using System;
using System.Windows;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    public partial class DeleteButtonConfirmation : StyledDialog, IDeleteButtonConfirmation
    {
        public DeleteButtonConfirmation()
        {
            InitializeComponent();
        }

        private void OnYesButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnNoButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Exposes modal display to callers that hold only the interface.
        /// </summary>
        System.Nullable<Boolean> IDeleteButtonConfirmation.ShowDialog()
        {
            return ShowDialog();
        }
    }
}

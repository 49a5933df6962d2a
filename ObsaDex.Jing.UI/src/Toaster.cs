/*
 * Keeps a single shared Toast and replaces it on every call: the old window is closed and a fresh
 * one is built, since a closed WPF window cannot be shown again, so at most one toast from here is
 * up at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
    public static class Toaster
    {
        public static void Show(string title, Panel content)
        {
            // Non-modal toasts stay four seconds unless a display time is given.
            Show(title, content, TimeSpan.FromSeconds(4));
        }

        public static void Show(string title, Panel content, TimeSpan displayTime)
        {
            _toast.Close();
            _toast = new Toast();

            _toast.Title = title;
            _toast.DisplayTime = displayTime;
            _toast.ToastContent = content;
            _toast.Show();
        }

        public static bool? ShowDialog(string title, Panel content)
        {
            return ShowDialog(null, title, content);
        }

        public static bool? ShowDialog(Window owner, string title, Panel content)
        {
            _toast.Close();
            _toast = new Toast();

            _toast.Title = title;
            _toast.ToastContent = content;
            _toast.Owner = owner;

            // Blocks until the toast closes and returns its DialogResult.
            return _toast.ShowDialog();
        }

        public static bool? ShowDialogWithoutCloseButton(string title, Panel content)
        {
            _toast.Close();
            _toast = new Toast();

            _toast.Title = title;
            _toast.ToastContent = content;
            _toast.HasCloseButton = false;

            return _toast.ShowDialog();
        }

        public static void Hide()
        {
            _toast.Hide();
        }

        /// <summary>
        /// Created at type load, so the first call closes a window that was never shown.
        /// </summary>
        private static Toast _toast = new Toast();
    }
}

/*
 * The custom colour dialog of ColorSelector: the Windows colour dialog, owned by a WPF window and
 * speaking System.Windows.Media colours.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Forms = System.Windows.Forms;

namespace Microsoft.Samples.CustomControls
{
	public class ColorPickerDialog
	{
		public ColorPickerDialog()
		{
		}

		public Window Owner { get; set; }

		public Color StartingColor { get; set; }

		public Color SelectedColor { get; private set; }

		public bool? ShowDialog()
		{
			using (Forms.ColorDialog dialog = new Forms.ColorDialog())
			{
				dialog.FullOpen = true;
				// The Windows dialog works without alpha, so only R, G and B of StartingColor are
				// handed over; FromArgb with three values makes the starting colour opaque.
				dialog.Color = System.Drawing.Color.FromArgb(StartingColor.R, StartingColor.G, StartingColor.B);

				Forms.DialogResult result;
				if (Owner == null)
				{
					result = dialog.ShowDialog();
				}
				else
				{
					// A NativeWindow borrows the WPF window's handle so the Forms dialog can take
					// it as owner; ReleaseHandle lets go of the handle once the dialog returns.
					Forms.NativeWindow owner = new Forms.NativeWindow();
					owner.AssignHandle(new WindowInteropHelper(Owner).Handle);
					result = dialog.ShowDialog(owner);
					owner.ReleaseHandle();
				}

				// Cancel or any result other than OK returns false and leaves SelectedColor as it
				// was.
				if (result != Forms.DialogResult.OK)
				{
					return false;
				}
				// FromRgb sets alpha to 255, so the chosen colour always comes back fully opaque.
				SelectedColor = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
				return true;
			}
		}
	}
}

/*
 * Shares a capture to Office as the copy target does: the image or the file is put on the
 * clipboard, to paste into an Office document.
 */
namespace ObsaDex.Jing.Engine
{
	public class OfficeTarget : CopyTarget
	{
		public new const string DefaultIconKey = "OfficeIcon";

		public new static string DefaultButtonName
		{
			get { return "Office"; }
		}

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "Office";
		}

		protected override IShareTarget CreateInstance()
		{
			return new OfficeTarget();
		}
	}
}

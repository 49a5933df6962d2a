using System.Windows;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Implements IJingSystemParameters for use by external callers.
	/// </summary>
	internal class JingSystemParameters : IJingSystemParameters
	{
		#region Constructor

		public JingSystemParameters()
		{
		}

		#endregion

		public double VirtualScreenLeft()
		{
			return SystemParameters.VirtualScreenLeft;
		}

		public double VirtualScreenTop()
		{
			return SystemParameters.VirtualScreenTop;
		}
	}
}

using System;

namespace ObsaDex.Jing.Engine {
	/// <summary>
	/// Combinable flags for what a share returns; UrlAndEmbed is Url plus Embed, value 3.
	/// </summary>
	[Flags]
	public enum ShareReturnType {
		None = 0,
		Url = 1,
		Embed = 2,
		UrlAndEmbed = Url | Embed,
		Image = 4
	}
}

/*
 * Holds an atom whose type field must equal WIDE, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class WideAtom : Atom
	{
		public WideAtom( byte[] bytes )
			: base( AtomType.WIDE, bytes )
		{
		}
	}
}

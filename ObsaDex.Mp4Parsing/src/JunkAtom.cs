/*
 * Holds an atom whose type field must equal JUNK, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class JunkAtom : Atom
	{
		public JunkAtom( byte[] bytes )
			: base( AtomType.JUNK, bytes )
		{
		}
	}
}

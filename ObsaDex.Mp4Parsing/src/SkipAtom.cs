/*
 * Holds an atom whose type field must equal SKIP, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class SkipAtom : Atom
	{
		public SkipAtom( byte[] bytes )
			: base( AtomType.SKIP, bytes )
		{
		}
	}
}

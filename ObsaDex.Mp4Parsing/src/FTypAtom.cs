/*
 * Holds an atom whose type field must equal FTYP, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class FTypAtom : Atom
	{
		public FTypAtom( byte[] bytes )
			: base( AtomType.FTYP, bytes )
		{
		}
	}
}

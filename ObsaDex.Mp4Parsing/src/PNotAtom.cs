/*
 * Holds an atom whose type field must equal PNOT, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class PNotAtom : Atom
	{
		public PNotAtom( byte[] bytes )
			: base( AtomType.PNOT, bytes )
		{
		}
	}
}

/*
 * Holds an atom whose type field must equal FREE, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class FreeAtom : Atom
	{
		public FreeAtom( byte[] bytes )
			: base( AtomType.FREE, bytes )
		{
		}
	}
}

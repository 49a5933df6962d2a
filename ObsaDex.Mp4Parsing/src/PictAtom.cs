/*
 * Holds an atom whose type field must equal PICT, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class PictAtom : Atom
	{
		public PictAtom( byte[] bytes )
			: base( AtomType.PICT, bytes )
		{
		}
	}
}

/*
 * Holds an atom whose type field must equal MDAT, stored unchanged.
 */
namespace ObsaDex.Mp4Parsing
{
	public class MDatAtom : Atom
	{
		public MDatAtom( byte[] bytes )
			: base( AtomType.MDAT, bytes )
		{
		}
	}
}

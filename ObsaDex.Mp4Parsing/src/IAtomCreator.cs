/*
 * Builds an Atom from the complete bytes of one atom, header included.
 */
namespace ObsaDex.Mp4Parsing
{ 
	public interface IAtomCreator
	{
		Atom Create(byte[] atomBytes);
	}
}

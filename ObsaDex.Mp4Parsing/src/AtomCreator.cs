/*
 * Gives each supported atom type a creator whose Create wraps raw atom bytes in the matching Atom
 * subclass. Each subclass's base constructor checks the header, so bytes whose type field names a
 * different atom throw ArgumentException instead of producing a mislabeled object.
 */
namespace ObsaDex.Mp4Parsing
{
	public abstract class AtomCreator : IAtomCreator
	{
		#region Public Methods

		/// <summary>
		/// Receives the whole atom, header included; the Atom constructor copies the array.
		/// </summary>
		public abstract Atom Create( byte[] atomBytes );

		#endregion
	}

	public class FreeAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new FreeAtom( atomBytes );
		}

		#endregion
	}

	public class JunkAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new JunkAtom( atomBytes );
		}

		#endregion
	}

	public class MDatAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new MDatAtom( atomBytes );
		}

		#endregion
	}

	public class MoovAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			// Constructing a MoovAtom also rewrites its chunk offsets, so each call patches a
			// fresh copy and leaves atomBytes unchanged.
			return new MoovAtom( atomBytes );
		}

		#endregion
	}

	public class PNotAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new PNotAtom( atomBytes );
		}

		#endregion
	}

	public class SkipAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new SkipAtom( atomBytes );
		}

		#endregion
	}

	public class WideAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new WideAtom( atomBytes );
		}

		#endregion
	}

	public class PictAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new PictAtom( atomBytes );
		}

		#endregion
	}

	public class FTypAtomCreator : AtomCreator
	{
		#region IAtomCreator Members

		public override Atom Create( byte[] atomBytes )
		{
			return new FTypAtom( atomBytes );
		}

		#endregion
	}
}

/*
 * Maps each atom type to a shared creator built once by the static constructor, so callers look up
 * a creator by type and hand it the atom's bytes.
 */
using System.Collections.Generic;

namespace ObsaDex.Mp4Parsing
{
	public class AtomCreatorFactory
	{
		#region Public Methods

		public static IAtomCreator GetAtomCreator( AtomType atomType )
		{
			// A type not registered below makes the dictionary indexer throw KeyNotFoundException.
			return _atomCreators[ atomType ];
		}

		#endregion

		#region Private Constructor

		private AtomCreatorFactory()
		{
		}

		#endregion

		#region Member Data

		private static Dictionary<AtomType, IAtomCreator> _atomCreators;

		#endregion

		#region Static Constructor

		static AtomCreatorFactory()
		{
			// The creators hold no state, so one instance per type serves every lookup.
			_atomCreators = new Dictionary<AtomType, IAtomCreator>();
			_atomCreators.Add( AtomType.FREE, new FreeAtomCreator() );
			_atomCreators.Add( AtomType.JUNK, new JunkAtomCreator() );
			_atomCreators.Add( AtomType.MDAT, new MDatAtomCreator() );
			_atomCreators.Add( AtomType.MOOV, new MoovAtomCreator() );
			_atomCreators.Add( AtomType.PNOT, new PNotAtomCreator() );
			_atomCreators.Add( AtomType.SKIP, new SkipAtomCreator() );
			_atomCreators.Add( AtomType.WIDE, new WideAtomCreator() );
			_atomCreators.Add( AtomType.PICT, new PictAtomCreator() );
			_atomCreators.Add( AtomType.FTYP, new FTypAtomCreator() );
		}

		#endregion
	}
}

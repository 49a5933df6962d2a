/*
 * Lists top-level atom types as the uint read from bytes 4 to 7 of each header. ParseTopLevelAtoms
 * casts that value to this enum, and the writer compares it against FTYP and MOOV.
 */
namespace ObsaDex.Mp4Parsing
{
	public enum AtomType : uint
	{
		// Chunk offsets
		CO64 = 0x636F3634,
        STCO = 0x7374636F,
        
        // Compressed atoms
        CMOV = 0x636D6F76,

        // ftyp lists the file types this file is compatible with
		FTYP = 0x66747970,

		PICT = 0x50494354,
		WIDE = 0x77696465,

		// Free space
		SKIP = 0x736B6970,

		PNOT = 0x706E6F74,

        MOOV = 0x6D6F6F76,// metadata atom or Video Atom or Movie Atom
        MDAT = 0x6D646174,  // Data atom and it should contain all the media data, so we are mainly interested in this
        JUNK = 0x6A756E6B,
        FREE = 0x66726565

    }
}

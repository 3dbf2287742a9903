/*
 * Two string encoding choices; UTF8 is 0, so an unset field holds UTF8.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> UTF8
    [Serializable]
	public enum StringEncoding
	{
		UTF8, USACII
	}
}

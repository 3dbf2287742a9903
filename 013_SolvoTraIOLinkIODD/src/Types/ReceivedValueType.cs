/*
 * Two-way value source tag; DeviceValue is 0, so an unset field holds it.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> DeviceValue
    [Serializable]
	public enum ReceivedValueType
	{
		DeviceValue,
		DataStoragevalue
	}
}

using System;

namespace DraroTra
{
    /// <summary>
    /// Identifies an SMI job by its client, its port and its service: a response belongs to the job of the same identity.
    /// </summary>
    public struct SmiJobIdentity : IEquatable<SmiJobIdentity>
    {
        public byte ClientId;
        public byte PortNumber;
        public SmiService Service;

        public SmiJobIdentity(byte clientId, byte portNumber, SmiService service)
        {
            ClientId = clientId;
            PortNumber = portNumber;
            Service = service;
        }

        public bool Equals(SmiJobIdentity other)
        {
            return ClientId == other.ClientId && PortNumber == other.PortNumber && Service == other.Service;
        }

        public override bool Equals(object obj)
        {
            return obj is SmiJobIdentity other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ClientId, PortNumber, Service);
        }

        public static bool operator ==(SmiJobIdentity left, SmiJobIdentity right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SmiJobIdentity left, SmiJobIdentity right)
        {
            return !left.Equals(right);
        }
    }
}

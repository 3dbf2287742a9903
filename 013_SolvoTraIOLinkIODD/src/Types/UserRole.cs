/*
 * Three user roles in declaration order; Observer is 0, the default for unset fields.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> Observer
    [Serializable]
    public enum UserRole
    {
        Observer, Maintenance, Specialist
    }
}

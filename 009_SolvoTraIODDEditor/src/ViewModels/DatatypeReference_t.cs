/*
 * Gives three kinds of referenced item, a datatype, a variable and a process data entry, one
 * common shape with an Id and a display Name. Each subclass reads both values from the object
 * passed to its constructor.
 */
using System;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
// ReSharper disable InconsistentNaming

namespace SolvoTra.IODD_Editor.ViewModels
{
    public abstract class Reference_t
    {
        public abstract string Id { get; }
        public abstract string Name { get; }
    }

    public class DatatypeReference_t : Reference_t
    {
        public Datatype_t Datatype { get; }
        /// <summary>
        /// A datatype reference always shows an empty name.
        /// </summary>
        public override string Id => Datatype.Id;
        public override string Name => String.Empty;

        public DatatypeReference_t(Datatype_t datatype)
        {
            Datatype = datatype;
        }

        /// <summary>
        /// This constructor leaves Datatype null, and because the property is get-only, it stays
        /// null, so Id cannot be read from such an instance.
        /// </summary>
        public DatatypeReference_t()
        {
        }
    }

    public class DatatypeVariableReference_t : Reference_t
    {
        public Variable_t Variable { get; }
        public override string Id => Variable.Id;
        public override string Name
        {
            get
            {
                // A named variable shows its name text in brackets, so a name value of Speed gives
                // "[Speed]"; an unnamed variable shows an empty name.
                if (Variable.Name != null) return $"[{Variable.Name.Value}]";
                return String.Empty;
            }
        }

        public DatatypeVariableReference_t(Variable_t variable)
        {
            Variable = variable;
        }

        public DatatypeVariableReference_t()
        {
        }
    }

    public class DatatypeProcessDataReference_t : Reference_t
    {
        public ProcessDataInOut_t ProcessDataInOut { get; }
        public override string Id => ProcessDataInOut.Id;
        public override string Name
        {
            get
            {
                // Process data names follow the same bracket rule as variables, and an entry
                // without a name shows an empty string.
                if (ProcessDataInOut.Name != null) return $"[{ProcessDataInOut.Name.Value}]";
                return String.Empty;
            }
        }

        public DatatypeProcessDataReference_t(ProcessDataInOut_t processDataInOut)
        {
            ProcessDataInOut = processDataInOut;
        }

        public DatatypeProcessDataReference_t()
        {
        }
    }
}

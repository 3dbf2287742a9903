/*
 * Extends the standard variable view model with one selectable entry for each fixed system
 * command. The entries are built from the standard definition's unsigned-integer single values.
 * The constructor copies the reference's own single values and marks a command as included when
 * the reference already lists its value. FromStandardVariable later recomputes those marks from
 * another reference without rebuilding the list.
 */
using System;
using System.Collections.Generic;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class SystemCommandViewModel_t : StandardVariableViewModel_t
    {
        public StdRecordItemRef_t SystemCommandRecordItemRef { get; set; } = new StdRecordItemRef_t();
        public List<FixedSystemCommandSingleValueViewModel_t> FixedSystemCommands { get; set; } = new List<FixedSystemCommandSingleValueViewModel_t>();

        public void FromStandardVariable(StdVariableRef_t stdVariableRef)
        {
            // A null reference leaves every existing inclusion flag unchanged.
            if (stdVariableRef == null)
                return;

            foreach (var singleValue in FixedSystemCommands)
            {
                // Inclusion is decided by comparing value strings, so two spellings of the same
                // number do not match.
                if (stdVariableRef.StdSingleValueRefs.Exists(value => value.Value.Equals(singleValue.SingleValue.Value)))
                    singleValue.IsIncluded = true;
                else
                    singleValue.IsIncluded = false;
            }
        }

        public SystemCommandViewModel_t(StdVariableRef_t stdVariable) : base(stdVariable)
        {
            foreach (var item in stdVariable.SingleValues)
            {
                SingleValues.Add(item);
            }

            // Fixed commands come from the standard definition, not from the edited reference. If
            // that definition's datatype is not UInteger_t, the list stays empty.
            var fixedSystemCommandsMasterInstance = StandardDefinitionsParser_t.StandardVariables.Find(variable => variable.Id == stdVariable.Id).Datatype as UInteger_t;
            if(fixedSystemCommandsMasterInstance != null)
            {
                foreach (var singleValue in fixedSystemCommandsMasterInstance.SingleValues)
                {
                    var vm = new FixedSystemCommandSingleValueViewModel_t(singleValue);
                    vm.IsIncluded = stdVariable.StdSingleValueRefs.Exists(sv => sv.Value.Equals(singleValue.Value));
                    FixedSystemCommands.Add(vm);
                }
            }
        }
    }
}

/*
 * Contract for a shared read-write flag saying whether an action may run.
 */
namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Singletons
{
    public interface IButtonEnabler
    {
        bool IsActionAllowed { get; set; }
    }
}

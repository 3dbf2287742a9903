namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Singletons
{
    /// <summary>
    /// The one instance which tells all tab pages, whether an action may be started: while a service is running
    /// on the master, the buttons of the other actions are disabled.
    /// </summary>
    public sealed class ButtonEnabler : IButtonEnabler
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static ButtonEnabler Instance { get; } = new ButtonEnabler();

        private ButtonEnabler()
        {
        }

        /// <summary>
        /// True, when no service is running and an action may be started.
        /// </summary>
        public bool IsActionAllowed { get; set; } = true;
    }
}

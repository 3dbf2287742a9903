using System;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// This is the base type for menu item elements
    /// </summary>
    [Serializable]
    public class MenuItemBase_t
    {
        public virtual string Description { get; set; }

        public virtual string TypeOf { get; set; }

        /// <summary>
        /// Both strings start empty, not null, until a caller assigns them.
        /// </summary>
        public MenuItemBase_t()
        {
            Description = string.Empty;
            TypeOf = string.Empty;
        }
    }
}

/*
 * Describes a named tree node whose Items list holds further ITreeItem children, so nodes can
 * nest.
 */
using System.Collections.Generic;

namespace SolvoTra.IODDCatalogWpf.Models
{
    public interface ITreeItem
    {
        string Name { get; }

        List<ITreeItem> Items { get; }

        bool HasItem { get; }
    }
}

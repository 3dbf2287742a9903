/*
 * Describes a node in a tree of AbstractModelBase_t models: whether it can expand, its children,
 * its root and its visibility.
 */
using System.Collections.Generic;
 
namespace SolvoTra.IOLink.IODD.Models
{
    public interface ITreeElement
    {
        bool CanExpand();
        List<AbstractModelBase_t> Childs();
        AbstractModelBase_t GetRoot();
        bool IsVisible();
    }
}

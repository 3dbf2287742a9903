/*
 * Defines create, list and delete operations over any IEntity type, plus an IsEmpty check.
 */
using System.Collections.Generic;

namespace SolvoTra.IODDCatalogWpf.Models
{
    // T entity
    public interface IRepository<T> where T : IEntity
    {
        bool IsEmpty { get; }

        void Create(T entity);
        List<T> GetAll();
        void Delete(T entity);
    }
}

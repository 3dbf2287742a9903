using System;
using System.Collections.Generic;
using SolvoTra.IODD_Editor.Interfaces;

namespace SolvoTra.IODD_Editor.Classes
{
    [Serializable]
    public class RecentlyUsedQueue_t<T> where T : class, IElementValidator
    {
        /// <summary>
        /// Slots 0 to _size-1 hold the entries, newest at index 0; later slots are unused.
        /// </summary>
        private T[] _elements;
        private int _capacity;
        private int _size;

        public const string AttributeSizeName = "size";
        public const string AttributeCapacityName = "capacity";

        /// <summary>
        /// Gets the maximum capacity of the queue.
        /// </summary>
        public int Capacity => _capacity;

        /// <summary>
        /// Gets the current amount of elements stored.
        /// </summary>
        public int Size => _size;

        /// <summary>
        /// Adds new element to the recently used queue and removes the oldest one to make place if necessary.
        /// </summary>
        /// <param name="newElement">New element to add.</param>
        public void AddElement(T newElement)
        {
            if (newElement != null)
            {
                //Check for existing element
                bool exists = false;

                int i;
                for (i = 0; i < _size; i++)
                {
                    // Uses the element's own Equals, so for RecentFile_t an equal path counts as
                    // already present.
                    if (exists = _elements[i].Equals(newElement))
                        break;
                }

                // When full and the element is new, the last slot is given up, evicting the
                // oldest: [C,B,A] plus D gives [D,C,B].
                if (!exists && _size + 1 > _capacity) //Element(s) need to be removed
                {
                    _size--;
                    i = _size;
                }

                //Shifting
                for (int j = i; j > 0; j--)
                {
                    // Moves entries 0 to i-1 back one place, overwriting an existing match at i:
                    // [C,B,A] plus B gives [B,C,A].
                    _elements[j] = _elements[j - 1];
                }

                //Adding new element
                _elements[0] = newElement;

                if (!exists)
                    _size++;
            }
            else
                throw new ArgumentNullException("element");
        }

        /// <summary>
        /// Removes an IODD File from logging.
        /// </summary>
        /// <param name="element">Element to remove.</param>
        public void Remove(T element)
        {
            if (element != null)
            {
                bool found = false;
                int i;
                for (i = 0; i < _size; i++)
                {
                    if (found = Equals(_elements[i], element))
                        break;
                }

                if (found)
                {
                    for (; i < _size - 1; i++)
                    {
                        _elements[i] = _elements[i + 1];
                    }

                    // Clears the vacated slot so the array holds no reference to the removed
                    // entry.
                    _elements[_size - 1] = null;
                    _size--;
                }
            }
            else
                throw new ArgumentNullException(nameof(element));
        }

        /// <summary>
        /// Checks every log if the file does still exist. If not it is being removed from logging.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < _size; i++)
            {
                if (!_elements[i].Validate())
                {
                    Remove(_elements[i]);
                    // Removal shifts the next entry into slot i, so it is checked again.
                    i--;
                }
            }
        }

        /// <summary>
        /// Returns all logged elements as a <see cref="List{T}"/>.
        /// </summary>
        public List<T> GetElements()
        {
            // Returns a copy, newest first; changing the list leaves the queue unchanged.
            List<T> list = new List<T>();

            for (int i = 0; i < _size; i++)
            {
                list.Add(_elements[i]);
            }

            return list;
        }

        /// <summary>
        /// Initialized a new <see cref="RecentlyUsedQueue_t{T}"/>.
        /// </summary>
        /// <param name="capacity">Maximum of elements</param>
        public RecentlyUsedQueue_t(int capacity)
        {
            // Zero or negative capacity throws, so the array always has at least one slot.
            if(capacity > 0)
            {
                _capacity = capacity;
                _elements = new T[_capacity];
            }
            else
            {
                throw new ArgumentOutOfRangeException(AttributeCapacityName);
            }
        }
    }
}

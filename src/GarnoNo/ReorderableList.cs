using System;
using System.Collections.Generic;

namespace GarnoNo
{
    /// <summary>
    /// A serializable wrapper of a list; concrete non-generic subclasses let Unity serialize it.
    /// </summary>
    [Serializable]
    public class GenericList<T>
    {
        public List<T> List = new List<T>();

        public T this[int index]
        {
            get { return List[index]; }
        }
    }

    /// <summary>
    /// The same list, drawn by the inspector as a reorderable list.
    /// </summary>
    [Serializable]
    public class ReorderableList<T> : GenericList<T>
    {
    }
}

/*
 * Base classes for the database's data tables. DatabaseContainer gives each table a resource path,
 * a required Load, and an Initialise hook that Database calls after every table has loaded.
 * TypedDatabaseContainer keeps rows in a list addressed by position. EnumTypedDatabaseContainer
 * keeps one slot per enum value, addressed by that value.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    public abstract class DatabaseContainer
    {
        #region Properties
        protected string TextResource
        { get; set; }
        #endregion /Properties

        public virtual void Initialise()
        {
        }

        public abstract void Load();
    }

    public abstract class TypedDatabaseContainer<T> : DatabaseContainer
    {
        public TypedDatabaseContainer()
            : base()
        {
            Data = new List<T>();
        }

        #region Properties
        protected List<T> Data
        { get; set; }
        #endregion /Properties

        public int Count
        {
            get { return Data.Count; }
        }

        public T this[int index]
        {
            get { return Data[index]; }
        }

        public T GetRandom()
        {
            // Integer Range excludes its upper bound, so every entry can be picked; the list must
            // not be empty.
            var index = UnityEngine.Random.Range(0, this.Data.Count);
            return this[index];
        }
    }

    public abstract class EnumTypedDatabaseContainer<T, U> : DatabaseContainer where U : IComparable, IFormattable, IConvertible
    {
        public EnumTypedDatabaseContainer()
            : base()
        {
            Data = new List<T>();

            int elements = Enum.GetValues(typeof(U)).Length;

            for (int i = 0; i < elements; ++i)
            {
                Data.Add(default(T));
            }
        }

        #region Properties
        protected List<T> Data
        { get; set; }
        #endregion /Properties

        public int Count
        {
            get { return Data.Count; }
        }

        public T this[U index]
        {
            // Converts the enum to its integer, so the enum's values must run from 0 to count − 1
            // to land on a slot.
            get { return Data[index.ToInt32(null)]; }
        }
    }
}

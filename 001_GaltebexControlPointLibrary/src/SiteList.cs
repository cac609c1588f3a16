/*
 * Keeps an ordered list of sites and raises SiteAdded, SiteRemoved or SiteInserted after each Add,
 * Remove or Insert, so subscribers see the list already changed. Enumeration uses a non-generic
 * enumerator that reads the list's Count and indexer live at every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galtebex.ControlPointLibrary
{
    public class SiteListEventArgs<T>:EventArgs
    {
        public T site;

        public SiteListEventArgs(T s) => (site) = (s);
    }

    public class SiteListInsertEventArgs<T>:SiteListEventArgs<T>
    {
        public int index;

        public SiteListInsertEventArgs(T s, int i):base(s)
        {
            index = i;
        }
    }

    public class SiteList<T>:IEnumerable
    {
        public delegate void SiteListEventHandler(object sender, SiteListEventArgs<T> e);

        public event SiteListEventHandler SiteAdded;

        public event SiteListEventHandler SiteRemoved;

        public delegate void SiteListInsertEventHandler(object sender, SiteListInsertEventArgs<T> e);

        public event SiteListInsertEventHandler SiteInserted;

        private List<T> siteList;

        private class SiteListEnumerator:IEnumerator
        {
            private SiteList<T> s;
            private int position = -1;

            public SiteListEnumerator(SiteList<T> t)
            {
                s = t;
            }

            #region IEnumerator Members

            /// <summary>
            /// Compares against the current Count on every call. Items added during enumeration are
            /// therefore visited, and removals shorten the walk without an error.
            /// </summary>
            public bool MoveNext()
            {
                if(position < s.Count - 1)
                {
                    position++;
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                position = -1;
            }

            public object Current
            {
                get
                {
                    // Reading Current before the first MoveNext uses index -1, which the indexer
                    // passes on to List<T>, and that throws.
                    return s[position];
                }
            }

            #endregion
        }

        public SiteList()
        {
            siteList = new List<T>();
        }

        public int Count
        {
            get
            {
                return siteList.Count;
            }
        }

        public T this[int index]
        {
            get
            {
                // Only the upper bound is checked here. A negative index reaches List<T>, which
                // throws ArgumentOutOfRangeException rather than IndexOutOfRangeException.
                if(index < siteList.Count)
                {
                    return siteList[index];
                }
                throw(new IndexOutOfRangeException());
            }
        }

        public void Add(T s)
        {
            siteList.Add(s);
            if(SiteAdded != null)
            {
                SiteAdded(this, new SiteListEventArgs<T>(s));
            }
        }

        public void Remove(T s)
        {
            // SiteRemoved is raised even when s was not in the list, because the result of Remove
            // is not checked.
            siteList.Remove(s);
            if(SiteRemoved != null)
            {
                SiteRemoved(this, new SiteListEventArgs<T>(s));
            }
        }

        public int IndexOf(T s)
        {
            return siteList.IndexOf(s);
        }

        public void Insert(int index, T s)
        {
            siteList.Insert(index, s);
            if(SiteInserted != null)
            {
                // Reports the index that was passed in. If that index is out of range, Insert
                // throws before any event is raised.
                SiteInserted(this, new SiteListInsertEventArgs<T>(s, index));
            }
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new SiteListEnumerator(this);
        }

        #endregion
    }
}

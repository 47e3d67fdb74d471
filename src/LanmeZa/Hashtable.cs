/*
 * Gives Dictionary<object,object> a Hashtable-style API: Clone, Contains, and an
 * IDictionaryEnumerator that yields DictionaryEntry values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanmeZa
{	
	public class Hashtable : Dictionary<object,object>,IEnumerable
	{		
		public Hashtable()
		{
			
		}
		
		/// <summary>
		/// Copies every entry into a new instance. Keys and values are added as they are, so
		/// reference-type values are shared with the original.
		/// </summary>
		public Hashtable Clone()
		{
			Hashtable ret = new Hashtable();
			
			foreach(KeyValuePair<object,object> kv in this)
			{
				ret.Add( kv.Key , kv.Value );
			}
			
			return ret;
		}
		#region Wrappers
		
		public bool Contains(object key)
		{
			return this.ContainsKey(key);
		}
		#endregion			
		/// <summary>
		/// Wraps a fresh Dictionary enumerator. As with any Dictionary enumerator, changing the
		/// table during enumeration makes the next MoveNext throw.
		/// </summary>
		public HashtableEnumerator GetHashtableEnumerator()
		{			
			return new HashtableEnumerator( this.GetEnumerator() );
		}
		
		[Serializable]
		public struct HashtableEnumerator : IDictionaryEnumerator
		{
			Dictionary<object,object>.Enumerator CurrentImpl;					
			
			public HashtableEnumerator(Dictionary<object,object>.Enumerator wrap)
			{
				CurrentImpl = wrap;					
			}	
			
			#region Enumerator Interface Wrap		
			/// <summary>
			/// Returns the current entry as a DictionaryEntry.
			/// </summary>
			public object Current
			{
				get{					
					return Entry;
				}
			}
			
			/// <summary>
			/// Reset rewinds the wrapped enumerator to the start.
			/// </summary>
			public void Reset(){
				// Dictionary's struct enumerator exposes Reset only through IEnumerator. It is
				// therefore boxed, reset, and copied back into the field; without the copy-back,
				// the field would keep its old position.
				IEnumerator rewound = CurrentImpl;
				rewound.Reset();
				CurrentImpl = (Dictionary<object,object>.Enumerator)rewound;
			}
			
			/// <summary>
			/// Key, Value and Entry read the wrapped enumerator's current pair, so they are
			/// meaningful only after MoveNext has returned true.
			/// </summary>
			public object Key
			{
				get { 
					return CurrentImpl.Current.Key;
				}
			}
					
			public object Value { 
				get { 
					return CurrentImpl.Current.Value;
				}
			}
			
			public DictionaryEntry Entry
			{
				get{
					return new DictionaryEntry( CurrentImpl.Current.Key,CurrentImpl.Current.Value );				
				}
			}
			#endregion
			
			#region IEnumerator Interface Wrap
			public bool MoveNext()
			{
				return CurrentImpl.MoveNext();
			}		
			#endregion
		}
	}
}

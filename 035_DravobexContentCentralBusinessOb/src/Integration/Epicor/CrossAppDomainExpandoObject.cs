using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor {
	// ==========================================
	// NOTE: This object should only be used by
	// the Epicor integration.
	// ==========================================
	[Serializable]
	public class CrossAppDomainExpandoObject
		: DynamicObject,
		ISerializable,
		IDictionary<String, Object>
	{
		// Store the data in a dictionary and support
		// Add, Get, and Remove methods so this acts
		// like a full-fledged dynamic object
		Dictionary<string,Object> _dynamicContext = new Dictionary<string, object>();
		/// <summary>
		/// A missing member makes TryGetMember return false, so a dynamic read of an unset name
		/// throws at the call site rather than yielding null.
		/// </summary>
		public override Boolean TryGetMember(GetMemberBinder binder, out Object result)
		{
			return _dynamicContext.TryGetValue(binder.Name, out result);
		}
		public override Boolean TrySetMember(SetMemberBinder binder, Object value)
		{
			// Add throws on a duplicate key, so assigning the same dynamic member twice fails; the
			// indexer is the way to overwrite.
			_dynamicContext.Add(binder.Name, value);
			return true;
		}

		#region ISerializable Support

		/// <summary>
		/// Needed alongside the protected serialization constructor, which would otherwise be the
		/// only one.
		/// </summary>
		public CrossAppDomainExpandoObject()
		{
			// For XML Serialization support
		}

		/// <summary>
		/// Each serialized entry becomes one key, so the dictionary round-trips with the same names
		/// it was written with.
		/// </summary>
		protected CrossAppDomainExpandoObject(SerializationInfo info, StreamingContext context)
		{
			// Create a Dictionary from the SerializationInfo
			var enumerator = info.GetEnumerator();
			while(enumerator.MoveNext())
			{
				var entry = enumerator.Current;
				_dynamicContext.Add(entry.Name, entry.Value);
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Add the dictionary to the serialization info
			foreach(var item in _dynamicContext)
			{
				// Every key becomes a SerializationInfo entry name, and each value must itself be
				// serializable for the formatter to succeed.
				info.AddValue(item.Key, item.Value);
			}
		}

		#endregion

		#region IDictionary Support

		// These methods just allow this to act like a
		// dictionary so you can add and remove from it. We
		// delegate all these to the underlying _dynamicContext
		// dictionary
		public ICollection<String> Keys { get { return _dynamicContext.Keys; } }
		public ICollection<Object> Values { get { return _dynamicContext.Values; } }
		public Int32 Count { get { return _dynamicContext.Count; } }
		public Object this[String key] { get { return _dynamicContext[key]; } set { _dynamicContext[key] = value; } }
		public Boolean ContainsKey(String key) { return _dynamicContext.ContainsKey(key); }
		public void Add(String key, Object value) { _dynamicContext.Add(key, value); }
		public Boolean Remove(String key) { return _dynamicContext.Remove(key); }
		public Boolean TryGetValue(String key, out Object value) { return _dynamicContext.TryGetValue(key, out value); }
		public void Clear() { _dynamicContext.Clear(); }
		public Boolean Contains(KeyValuePair<String, Object> item) { return _dynamicContext.Contains(item); }
		public IEnumerator<KeyValuePair<String, Object>> GetEnumerator() { return _dynamicContext.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _dynamicContext.GetEnumerator(); }

		#endregion

		#region ICollection Support

		// This version allows Epicor to create a normal .net
		// expando object. This is useful for some uses where
		// the DynamicObject isn't useful.
		public ExpandoObject ToExpandoObject()
		{
			// Values are copied by reference into the new object, so later changes to this
			// dictionary are not reflected in it.
			var rv = new ExpandoObject();
			var dictionary = (IDictionary<String, Object>)rv;
			foreach(var item in this)
			{
				dictionary[item.Key] = item.Value;
			}
			return rv;
		}

		/// <summary>
		/// Delegates to the inner dictionary, which reports false, so callers may always write.
		/// </summary>
		public Boolean IsReadOnly { get { return ((ICollection<KeyValuePair<string, object>>)_dynamicContext).IsReadOnly; } }
		public void Add(KeyValuePair<String, Object> item) { ((ICollection<KeyValuePair<string, object>>)_dynamicContext).Add(item); }
		public void CopyTo(KeyValuePair<String, Object>[] array, Int32 arrayIndex) { ((ICollection<KeyValuePair<string, object>>)_dynamicContext).CopyTo(array, arrayIndex); }
		public Boolean Remove(KeyValuePair<String, Object> item) { return ((ICollection<KeyValuePair<string, object>>)_dynamicContext).Remove(item); }

		#endregion
	}
}

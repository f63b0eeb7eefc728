using UnityEngine;
using System;
using Parse;
using System.Collections.Generic;

namespace AlleTro
{
	public class CrossPromotionsUtils 
	{

#region Constants
        /// <summary>
        /// Prepended to field names, e.g. "bundleid" becomes "androidbundleid".
        /// </summary>
        public const string OS_PREFIX_KEY = "android";
#endregion
		
#region Static methods - Parse Data

        /// <summary>
		/// Gets the os of the parse field.
		/// </summary>
		/// <returns>The os parse field.</returns>
		/// <param name="key">Key.</param>
		/// <param name="parseObject">Parse object.</param>
		public static T GetOsParseField<T>(string key, ParseObject parseObject)
		{
			// The platform-specific value wins. A missing key or a default value (null, 0, false)
			// falls back to the unprefixed key, so a platform override can never be set to the
			// default.
			T value = default(T);
			
			//Get Os Value
			parseObject.TryGetValue<T>(GetOsFieldKey(key), out value);
			if (value == null || value.Equals(default(T)))
			{
				//Get general value
				parseObject.TryGetValue<T>(key, out value);
			}
			return value;
		}

		/// <summary>
		/// Gets the os parse field list.
		/// </summary>
		/// <returns>The os parse field list.</returns>
		/// <param name="key">Key.</param>
		/// <param name="parseObject">Parse object.</param>
		public static List<T> GetOsParseFieldList<T>(string key, ParseObject parseObject)
		{
			// List fields arrive as List<object>. Each element is cast to T, and any mismatch logs
			// an error and returns null.
			List<object> result = GetOsParseField<List<object>>(key, parseObject);
			
			if (result != null)
			{
				try
				{
					List<T> retList = new List<T>();
					foreach(object val in result)
					{
						retList.Add((T) val);
					}
					return retList;
				} 
				catch (Exception)
				{
					Debug.LogError("The promotion field list " + key + " is not of the requested type");
				}
			} 
			return null;
		}
		
		public static string GetOsFieldKey(string key)
		{
			return OS_PREFIX_KEY + key;
		}

#endregion
	}
}

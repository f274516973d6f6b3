using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pongout.Util
{
	/// <summary>
	/// Extension class for the ICollection structure
	/// </summary>
	public static class ICollectionExtensions
	{
		/// <summary>
		/// Checks if an index is valid inside a collection
		/// </summary>
		/// <param name="collection">The collection to check within</param>
		/// <param name="index">The index to check</param>
		/// <returns>true if the index is within the collections bounds</returns>
		public static bool RangeCheck(this ICollection collection, int index)
		{
			// Valid range is 0 to Count - 1; an empty collection rejects every index.
			return index < collection.Count && index >= 0;
		}

		/// <summary>
		/// Handles gettingg a value at a certain index properly
		/// </summary>
		/// <typeparam name="T">The type of the object within the collection</typeparam>
		/// <param name="collection">The collection get the value out of</param>
		/// <param name="index">The index to get</param>
		/// <returns>The obtained T object</returns>
		public static T TryGetValueClass<T>(this ICollection<T> collection, int index) where T : class
		{
			if( index < collection.Count && index >= 0 )
				return collection.ElementAt( index );

			return null;
		}

		/// <summary>
		/// Handles getting a value at a certain index properly
		/// </summary>
		/// <typeparam name="T">The type of the object within the collection</typeparam>
		/// <param name="collection">The collection get the value out of</param>
		/// <param name="index">The index to get</param>
		/// <returns>The obtained T object</returns>
		public static Nullable<T> TryGetValueStruct<T>(this ICollection<T> collection, int index) where T : struct
		{
			// Returns an empty Nullable rather than default(T), so a stored zero and an absent
			// index stay distinguishable.
			if( index < collection.Count && index >= 0 )
				return collection.ElementAt( index );

			return null;
		}
	}
}

/*
 * Helper extensions for searching a Transform hierarchy by name, finding the next given weekday,
 * and shuffling a list in place.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

public static class Extensions { 

	/// <summary>
	/// Searches depth-first and case-insensitively, matching on substrings. Each node is checked
	/// before its children, and the first match is returned, or null if none.
	/// </summary>
	public static Transform Search(this Transform target, string name)
	{
	    if (target.name.IndexOf(name,StringComparison.CurrentCultureIgnoreCase)!=-1) return target;
	    for(int i = 0; i < target.childCount; ++i)
	    {
	        var result=Search(target.GetChild(i) , name);
	        if(result!=null)
				return result;
	    }
	    return null;
	}

    /// <summary>
    /// The same weekday gives the date one week later. From Wednesday (3) to Monday (1), target
    /// becomes 8, so 5 days are added.
    /// </summary>
    public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek)
    {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target <= start)
            target += 7;
        return from.AddDays(target - start);
    }

    /// <summary>
    /// Fisher–Yates shuffle: each position, from the last down to 1, swaps with a random index at
    /// or below it.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
   {  
       var rng = new System.Random();
   	   var n = list.Count;  
       while (n > 1) {  
           n--;  
           var k = rng.Next(n + 1);  
           var value = list[k];  
           list[k] = list[n];  
           list[n] = value;  
       }  
   }
}

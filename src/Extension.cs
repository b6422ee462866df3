/*
 * Stateless extension methods used across the game: joining arrays and sequences into text,
 * growing nested lists like a grid, 2D ray geometry where a Vector4 holds a ray as (x, y) start
 * and (z, w) end, reordering and sorting lists, colour and hex conversion, trimming strings, and
 * assigning fields from text by reflection. Several helpers build on one another. Shuffle calls
 * the index Swap, MergeSort uses Slice, Shift and Append, and Angle uses RaySide to decide which
 * half-turn its result lies in. The class has no fields, so no call leaves state behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.IO;
using System.Reflection;

using UnityEngine;

public static class Extension
{
    #region Enumerable Conversion
    /// <summary>
    /// Gives the text null for a null reference, so logging code can print any value without
    /// checking it first.
    /// </summary>
    public static string ToStringExt(this object obj)
    {
        if (obj == null)
        {
            return "null";
        }

        return obj.ToString();
    }

    /// <summary>
    /// Joins with a comma and no space, e.g. {1, 2, 3} gives 1,2,3; a null array gives null through
    /// Delimit.
    /// </summary>
    public static string ToStringExt<T>(this T[] array)
    {
        return array.Delimit(",");
    }

    /// <summary>
    /// A null array yields null and an empty one an empty string, whereas the IEnumerable overload
    /// yields an empty string for both.
    /// </summary>
    public static string Delimit<T>(this T[] array, string delimiter)
    {
        if (array != null)
        {
            var builder = new StringBuilder();
            if (array.Length > 0)
            {
                // The first element goes in without a delimiter, so the loop from index 1 puts one
                // before each later element, giving n-1 delimiters for n elements.
                builder.Append(array[0]);
            }
            for (var i = 1; i < array.Length; i++)
            {
                builder.Append(delimiter);
                builder.Append(array[i]);
            }

            return builder.ToString();
        }

        return null;
    }

    /// <summary>
    /// Comma-joins any sequence; a null or empty sequence yields an empty string.
    /// </summary>
    public static string ToStringExt<T>(this IEnumerable<T> input)
    {
        return input.Delimit(",");
    }

    /// <summary>
    /// Lazy: conversion runs only as the result is enumerated, once per item, and enumerating the
    /// result again runs it again.
    /// </summary>
    public static IEnumerable<TOut> Convert<TIn, TOut>(this IEnumerable<TIn> input, Func<TIn, TOut> conversion)
    {
        foreach (var item in input)
        {
            yield return conversion(item);
        }
    }

    public static string Delimit<T>(this IEnumerable<T> input, string delimiter)
    {
        if (input == null)
        {
            return string.Empty;
        }

        // Walks the enumerator by hand so the first item is appended without a leading delimiter
        // and an empty sequence is detected without counting it.
        var enumerator = input.GetEnumerator();
        if (enumerator.MoveNext())
        {
            var builder = new StringBuilder();
            builder.Append(enumerator.Current);
            while (enumerator.MoveNext())
            {
                builder.Append(delimiter);
                builder.Append(enumerator.Current);
            }

            return builder.ToString();
        }

        return string.Empty;
    }
    #endregion

    #region List
    /// <summary>
    /// Grows the grid until cell [x][y] exists, then sets it; x picks a column list and y a row
    /// within it. Columns are added first so they take the current row count, then AddRow pads
    /// every column, keeping all columns the same length. Example: 2 columns of 3 rows and Add at
    /// (3, 4) adds columns 2 and 3 with 3 rows each, then two rows to all four. The row count is
    /// read from list[0], so at least one column must exist.
    /// </summary>
    public static void Add<T> (this List<List<T>> list, int x, int y, T value) where T : new ()
    {
        while (x >= list.Count)
        {
            list.AddColumn ();
        }

        while (y >= list [0].Count)
        {
            list.AddRow ();
        }

        list [x] [y] = value;
    }

    /// <summary>
    /// Appends one new T() to every column, raising the row count of the whole grid by one.
    /// </summary>
    public static void AddRow<T> (this List<List<T>> list) where T : new ()
    {
        foreach (List<T> child in list)
        {
            child.Add (new T ());
        }
    }

    /// <summary>
    /// Keeps a bounded queue: at capacity the oldest item at index 0 is dropped before the new one
    /// goes on the end, e.g. capacity 3 with [a, b, c] plus d gives [b, c, d]. Only one item is
    /// removed per call.
    /// </summary>
    public static void AddRemoveFirst<T> (this List<T> list, T element, int capacity) where T : new ()
    {
        if (list.Count >= capacity)
        {
            list.RemoveAt (0);
        }

        list.Add (element);
    }

    /// <summary>
    /// Does nothing on an empty list, where RemoveAt would throw.
    /// </summary>
    public static void RemoveLast<T> (this List<T> list) where T : new ()
    {
        if (list.Count > 0)
        {
            list.RemoveAt (list.Count - 1);
        }
    }


    /// <summary>
    /// Fills the new column with as many default items as the first column holds; Activator is used
    /// because T here has no new() constraint.
    /// </summary>
    public static void AddColumn<T> (this List<List<T>> list)
    {
        List<T> newColumn = new List<T> ();
        for (int x = 0; x < list [0].Count; x++)
        {
            newColumn.Add (System.Activator.CreateInstance<T> ());
        }

        list.Add (newColumn);
    }

    #endregion

    #region Vector2
    /// <summary>
    /// Angle in degrees, from 0 up to 360, between the ray's direction and current. Acos of the dot
    /// of the two unit vectors only reaches 180, so RaySide chooses the side and a negative side
    /// mirrors the result to 360 minus it. Example: ray (0,0) to (1,0) with current (0,1) gives 90
    /// on side 1, so 90; current (0,-1) gives 90 on side -1, so 270.
    /// </summary>
    public static float Angle (this Vector2 current, Vector4 origin)
    {
        var sign = current.RaySide (origin);
        var dir = new Vector2 (origin.z - origin.x, origin.w - origin.y);
        // The constant converts radians to degrees.
        var angle = 57.29578f * Mathf.Acos (Vector2.Dot (dir.normalized, current.normalized));

        return (sign < 0) ? 360 - angle : angle;
    }

    /// <summary>
    /// Signed length of current along the ray's unit direction, e.g. (3, 4) on a ray from (0,0) to
    /// (2,0) gives 3. A zero-length ray gives 0 because Unity normalizes it to the zero vector.
    /// </summary>
    public static float Proj (this Vector2 current, Vector4 onto)
    {
        var from = new Vector2 (onto.x, onto.y);
        var to = new Vector2 (onto.z, onto.w);

        var dir = (to - from).normalized;

        return Vector2.Dot (dir, current);
    }

    public static int RaySide (this Vector2 p, Vector4 ray)
    {
        // 2D cross product of the ray direction with the vector from the ray start to p: positive
        // when p is left of the ray walking from (x, y) to (z, w). A point exactly on the line
        // gives -1.
        var val = (ray.z - ray.x) * (p.y - ray.y) - (ray.w - ray.y) * (p.x - ray.x);

        return val > 0 ? 1 : -1;
    }
    #endregion

    #region IList
    /// <summary>
    /// Returns a new list with each extra list concatenated in order, leaving the input list
    /// unchanged; with no extra lists the same instance comes back.
    /// </summary>
    public static IList<T> Append<T> (this IList<T> list, params IList<T>[] values)
    {
        foreach (var v in values)
        {
            list = list.Concat (v).ToList ();
        }

        return list;
    }

    /// <summary>
    /// Removes and returns the first element; Remove drops the first item equal to p, which is
    /// index 0 itself. An empty list throws on the index.
    /// </summary>
    public static T Shift<T> (this IList<T> list)
    {
        var p = list [0];
        list.Remove (p);

        return p;
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so i + 1 lets index i also stay in place.
    /// </summary>
    public static IList<T> Shuffle<T> (this IList<T> val)
    {
        // Fisher–Yates from the end: each slot i swaps with a random index in 0..i, so every
        // ordering is equally likely; the list is changed in place and returned.
        for (var i = val.Count - 1; i > 0; i--)
        {
            val = val.Swap (UnityEngine.Random.Range (0, i + 1), i);
        }

        return val;
    }

    public static IList<T> Slice<T> (this IList<T> list, int start)
    {
        return list.Slice (start, list.Count);
    }

    /// <summary>
    /// Copies indices start up to but not including end into a new array, e.g. start 1, end 3 on
    /// [a, b, c, d] gives [b, c]. end must not be below start or past Count.
    /// </summary>
    public static IList<T> Slice<T> (this IList<T> list, int start, int end)
    {
        var result = new T [end - start];

        for (var i = start; i < end; i++)
        {
            var j = i - start;
            result [j] = list [i];
        }

        return result;
    }

    #region Missing from Unity
    /// <summary>
    /// True only for a valid index, 0 through Count - 1; an empty list gives false for every pos.
    /// </summary>
    public static bool In<T> (this IList<T> val, int pos)
    {
        return !((pos < 0) || (pos > val.Count - 1));
    }
    #endregion
    #endregion

    #region Random
    /// <summary>
    /// Top-down merge sort returning a new list; lists of 0 or 1 items come back as the same
    /// instance. comparer(a, b) should be true when a goes first, and equal items keep their order
    /// only if it returns true for ties.
    /// </summary>
    public static IList<T> MergeSort<T> (this IList<T> list, Func<T, T, bool> comparer)
    {
        var half = list.Count / 2;
        if (half >= 1)
        {
            // Lists, not the arrays that Slice gives, so Shift and Add can change their length.
            var left = new List<T> (list.Slice (0, half).MergeSort (comparer));
            var right = new List<T> (list.Slice (half).MergeSort (comparer));
            IList<T> sorted = new List<T> (list.Count);

            // Takes the head of whichever half the comparer favours until one half runs out.
            while ((left.Count > 0) && (right.Count > 0))
            {
                sorted.Add (comparer (left [0], right [0]) ? left.Shift () : right.Shift ());
            }

            // At most one half still has items, already sorted, so appending both puts the
            // remainder at the end.
            return sorted.Append (left, right);
        }
        return list;
    }
    #endregion

    #region Component
    public static Vector2 Center (this Rect rect)
    {
        return new Vector2 (rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
    }

    /// <summary>
    /// min is checked before max, so when min exceeds max a value below min still returns min.
    /// </summary>
    public static T Clamp<T> (this T val, T min, T max) where T : IComparable<T>
    {
        if (val.CompareTo (min) < 0)
        {
            return min;
        }

        if (val.CompareTo (max) > 0)
        {
            return max;
        }

        return val;
    }

    /// <summary>
    /// Matches the exact runtime type only, so an item of a subclass of type does not count; a null
    /// item would throw on GetType.
    /// </summary>
    public static bool ContainsType<T> (this List<T> list, Type type)
    {
        foreach (var item in list)
        {
            var t = item.GetType ();

            if (t == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the colour with a new alpha; with no alpha given the colour comes back unchanged.
    /// </summary>
    public static Color Fade (this Color color, float? alpha = null)
    {
        return new Color (color.r, color.g, color.b, alpha ?? color.a);
    }

    /// <summary>
    /// Returns the first component on this object, not its children, that is a T, so T may be an
    /// interface or base class; null when none matches.
    /// </summary>
    public static Component GetComponentOfType<T> (this Transform tr)
    {
        var components = tr.GetComponents (typeof (Component));
        foreach (var component in components)
        {
            if (component is T)
            {
                return component;
            }
        }
        return null;
    }


    /// <summary>
    /// Lazy: the components are fetched on first enumeration and matches are yielded in
    /// GetComponents order.
    /// </summary>
    public static IEnumerable<Component> GetComponentsOfType<T> (this Transform tr)
    {
        var components = tr.GetComponents (typeof (Component));
        foreach (var component in components)
        {
            if (component is T)
            {
                yield return component;
            }
        }
    }

    #endregion

    #region Events
    public static void Swap<T> (this T val, ref T a, ref T b)
    {
        var temp = a;
        a = b;
        b = temp;
    }

    /// <summary>
    /// Swaps in place and returns the same list so calls can chain, as Shuffle does; equal indices
    /// leave it unchanged.
    /// </summary>
    public static IList<T> Swap<T> (this IList<T> list, int indexA, int indexB)
    {
        T tmp = list [indexA];
        list [indexA] = list [indexB];
        list [indexB] = tmp;

        return list;
    }

    /// <summary>
    /// Converts a horizontal screen length in pixels to world units by projecting screen points
    /// (0,0) and (value,0) through the camera tagged MainCamera and measuring between them; a
    /// negative value gives the same positive distance.
    /// </summary>
    public static float InWorld (this float value)
    {
        var a = (Vector2) Camera.main.ScreenToWorldPoint (Vector3.zero);
        var b = (Vector2) Camera.main.ScreenToWorldPoint (new Vector3 (value, 0));

        return Vector2.Distance (a, b);
    }

    /// <summary>
    /// Removes only the first occurrence, e.g. abcabc without b gives acabc; absent text leaves the
    /// string unchanged.
    /// </summary>
    public static string RemoveOccurance (this string str, string removeStr)
    {
        var index = str.IndexOf (removeStr);
        var cleanStr = index < 0 ? str : str.Remove (index, removeStr.Length);
        return cleanStr;
    }

    /// <summary>
    /// Cuts from the first occurrence to the end, e.g. name.png from .png gives name.
    /// </summary>
    public static string RemoveToEnd (this string str, string fromStr)
    {
        var index = str.IndexOf (fromStr);
        var cleanStr = index < 0 ? str : str.Remove (index, str.Length - index);
        return cleanStr;
    }
    #endregion

    #region Object
    public static byte[] ToByteArray (this UnityEngine.Object obj)
    {
        // Unity's == also treats a destroyed object as null, so that case returns null too, as
        // does a type without the serializable flag.
        if (obj == null || !obj.GetType ().IsSerializable)
        {
            return null;
        }

        var formatter = new BinaryFormatter ();
        var stream = new MemoryStream ();
        formatter.Serialize (stream, obj);
        return stream.ToArray ();
    }
    #endregion

    #region Hex
    /// <summary>
    /// Reads exactly eight hex digits as RRGGBBAA with no leading #, each pair scaled from 0-255 to
    /// 0-1; e.g. FF000080 gives r 1 and a 128/255. Color is a struct, so the caller must use the
    /// returned value.
    /// </summary>
    public static Color SetFromHex (this Color value, string hex)
    {
        value.r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        value.g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        value.b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        value.a = byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        return value;
    }

    public static string ToHex (this UnityEngine.Color color)
    {
        // Color32 maps each channel to a byte, which is written as two upper-case hex digits in
        // the RRGGBBAA order SetFromHex reads.
        Color32 color32 = color;
        return color32.r.ToString ("X2") + color32.g.ToString ("X2") + color32.b.ToString ("X2") + color32.a.ToString ("X2");
    }
    #endregion

    #region Dictionary 
    /// <summary>
    /// Inserts or overwrites, so a repeated key does not throw as Add would.
    /// </summary>
    public static void SetValue<T> (this Dictionary<string, T> dict, string key, T value)
    {
        if (dict.ContainsKey (key))
        {
            dict [key] = value;
        }
        else
        {
            dict.Add (key, value);
        }
    }
    #endregion

    #region Common
    /// <summary>
    /// Parses text into the type given by type and writes it into the field on obj. Arrays and
    /// lists are comma-separated without trimming, e.g. 1,2,3 for int[] gives {1, 2, 3}. A failed
    /// parse is logged and the raw string is still handed to SetValue, which for a non-string field
    /// fails and logs a second error.
    /// </summary>
    public static void SetValue (this FieldInfo fieldInfo, Type type, object obj, string value)
    {
        // Starting as the raw string lets unlisted types, and any failed parse, fall through to
        // assigning the text itself.
        object val = value;
        try
        {
            if (type == typeof (bool))
            {
                val = bool.Parse (value);
            }
            else if (type == typeof (int))
            {
                val = int.Parse (value);
            }
            else if (type == typeof (float))
            {
                // float.Parse follows the current culture, so the decimal separator depends on
                // device settings.
                val = float.Parse (value);
            }
            else if (type == typeof (long))
            {
                val = long.Parse (value);
            }
            else if (type == typeof (bool[]))
            {
                val = value.Split (',').Select<string, bool> (bool.Parse).ToArray ();
            }
            else if (type == typeof (int[]))
            {
                val = value.Split (',').Select<string, int> (int.Parse).ToArray ();
            }
            else if (type == typeof (float[]))
            {
                val = value.Split (',').Select<string, float> (float.Parse).ToArray ();
            }
            else if (type == typeof (string[]))
            {
                val = value.Split (',').ToArray ();
            }
            else if (type == typeof (IEnumerable<bool>))
            {
                // IEnumerable fields receive a List, which they can hold because List implements
                // IEnumerable.
                val = value.Split (',').Select<string, bool> (bool.Parse).ToList ();
            }
            else if (type == typeof (IEnumerable<int>))
            {
                val = value.Split (',').Select<string, int> (int.Parse).ToList ();
            }
            else if (type == typeof (IEnumerable<float>))
            {
                val = value.Split (',').Select<string, float> (float.Parse).ToList ();
            }
            else if (type == typeof (IEnumerable<string>))
            {
                // Only the string collections map an empty value to an empty list; for bool and
                // number types an empty value splits into one empty item, which fails to parse.
                val = string.IsNullOrEmpty (value) ? new List<string>().ToList () : value.Split (',').Select<string, string> (s => s.ToString ()).ToList ();
            }
            else if (type == typeof (List<bool>))
            {
                val = value.Split (',').Select<string, bool> (bool.Parse).ToList ();
            }
            else if (type == typeof (List<int>))
            {
                val = value.Split (',').Select<string, int> (int.Parse).ToList ();
            }
            else if (type == typeof (List<float>))
            {
                val = value.Split (',').Select<string, float> (float.Parse).ToList ();
            }
            else if (type == typeof (List<string>))
            {
                val = string.IsNullOrEmpty (value) ? new List<string>() : value.Split (',').Select<string, string> (s => s.ToString ()).ToList ();
            }
            else if (type == typeof(GameState))
            {
                // Enum text is matched by ToGameState, so an unknown name becomes mainScene
                // instead of throwing.
                val = ToGameState(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogError ("Exception Parse Value "+value+": "+e.Message);
        }

        try {
            fieldInfo.SetValue (obj, val);
        }
        catch (Exception ex)
        {
            Debug.LogError ("Exception SetValue to "+fieldInfo.Name+": "+ex.Message);
            Debug.LogError ("Exception "+ val.ToStringExt()+" type= "+ val.GetType().ToString());
        }

    }

    /// <summary>
    /// Case-sensitive match against five enum names; any other text, including empty, gives
    /// mainScene.
    /// </summary>
    private static GameState ToGameState(string gameState)
    {
        if(gameState == GameState.endGame.ToString())
        {
            return GameState.endGame;
        }
        else if(gameState == GameState.levelUp.ToString())
        {
            return GameState.levelUp;
        }
        else if(gameState == GameState.tutorial.ToString())
        {
            return GameState.tutorial;
        }
        else if(gameState == GameState.mainScene.ToString())
        {
            return GameState.mainScene;
        }
        else if (gameState == GameState.restart.ToString())
        {
            return GameState.restart;
        }
        else
        {
            return GameState.mainScene;
        }
    }

    #endregion
}

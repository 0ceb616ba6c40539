/*
 * Saves vectors and arrays in PlayerPrefs as single strings and reads them back. Numbers and bools
 * are joined with '|', and strings with a chosen separator that defaults to newline. Each Get
 * splits the string and converts every piece. Set methods return false and write nothing for an
 * empty array. Get methods return an empty array for a missing key, while the default overloads
 * return defaultSize copies of defaultValue. A key must be read with the same type and separator
 * it was written with.
 */
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetVector3(string key, Vector3 vector)
    {
        // For example, (1, 2, 3) is stored as "1|2|3".
        return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] vecArr = GetFloatArray(key);

        // A missing key or a stored array shorter than three gives Vector3.zero. Any entries after
        // the third are ignored.
        if (vecArr.Length < 3)
            return Vector3.zero;

        return new Vector3(vecArr[0], vecArr[1], vecArr[2]);
    }

    /// <summary>
    /// Thanks to params, this can be called as SetBoolArray("k", true, false). An empty call leaves
    /// any existing value under the key untouched.
    /// </summary>
    public static bool SetBoolArray(string key, params bool[] boolArray) 
    {
        if(boolArray.Length == 0)
        {
            return false;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        // The loop stops one item early so '|' appears only between items. For example, {true,
        // false, true} is written as "True|False|True".
        for(int i = 0; i < boolArray.Length - 1; i++)
        {
            stringBuilder.Append(boolArray[i]).Append('|');
        }

        stringBuilder.Append(boolArray[boolArray.Length - 1]);

        PlayerPrefs.SetString(key, stringBuilder.ToString());

        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arr = PlayerPrefs.GetString(key).Split('|');

            bool[] b = new bool[arr.Length];

            for (int i = 0; i < arr.Length; i++)
            {
                // Convert.ToBoolean accepts "True" and "False" in any letter case and throws
                // FormatException for any other entry.
                b[i] = System.Convert.ToBoolean(arr[i]);
            }

            return b;
        }

        return new bool[0];
    }

    /// <summary>
    /// A stored value always wins over the defaults, even if its length differs from defaultSize.
    /// </summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetBoolArray(key);

        bool[] b = new bool[defaultSize];

        for (int i = 0; i < defaultSize; i++)
        {
            b[i] = defaultValue;
        }

        return b;
    }

    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
        {
            return false;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < intArray.Length - 1; i++)
        {
            // For example, {4, -2} is written as "4|-2". A negative sign cannot clash with the '|'
            // separator.
            stringBuilder.Append(intArray[i]).Append('|');
        }

        stringBuilder.Append(intArray[intArray.Length - 1]);

        PlayerPrefs.SetString(key, stringBuilder.ToString());

        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arr = PlayerPrefs.GetString(key).Split('|');

            int[] b = new int[arr.Length];

            for (int i = 0; i < arr.Length; i++)
            {
                // Any entry that is not an integer makes Convert.ToInt32 throw FormatException.
                b[i] = System.Convert.ToInt32(arr[i]);
            }

            return b;
        }

        return new int[0];

    }

    /// <summary>
    /// The defaults are used only when the key is absent; otherwise this behaves like the
    /// single-argument GetIntArray.
    /// </summary>
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetIntArray(key);

        int[] b = new int[defaultSize];

        for (int i = 0; i < defaultSize; i++)
        {
            b[i] = defaultValue;
        }       

        return b;
    }



    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            // Each float is formatted by StringBuilder.Append and parsed back with
            // Convert.ToSingle.
            stringBuilder.Append(floatArray[i]).Append('|');
        }

        stringBuilder.Append(floatArray[floatArray.Length - 1]);

        PlayerPrefs.SetString(key, stringBuilder.ToString());

        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arr = PlayerPrefs.GetString(key).Split('|');

            float[] b = new float[arr.Length];

            for (int i = 0; i < arr.Length; i++)
            {
                b[i] = System.Convert.ToSingle(arr[i]);
            }

            return b;
        }

        return new float[0];
    }

    /// <summary>
    /// As with the other default overloads, a stored value is returned as is, whatever its length.
    /// </summary>
    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetFloatArray(key);

        float[] b = new float[defaultSize];

        for (int i = 0; i < defaultSize; i++)
        {
            b[i] = defaultValue;
        }

        return b;
    }


    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }

        // Elements are joined without escaping. For example, {"a|b", "c"} written with '|' reads
        // back as three elements: "a", "b", "c".
        PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));

        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // This is the newline default, paired with the single-argument GetStringArray.
        if (!SetStringArray(key, '\n', stringArray))
            return false;

        return true;
    }

    /// <summary>
    /// The separator must be the one used when writing; a different one returns the whole string as
    /// a single element.
    /// </summary>
    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }

        return new string[0];

    }

    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split('\n');
        }

        return new string[0];

    }

    /// <summary>
    /// A stored string is split as is; the default values apply only when the key is missing.
    /// </summary>
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key).Split(separator);

        string[] b = new string[defaultSize];

        for (int i = 0; i < defaultSize; i++)
        {
            b[i] = defaultValue;
        }

        return b;
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}

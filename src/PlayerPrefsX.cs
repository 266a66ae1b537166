using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Provides save and load functionality for storing data in PlayerPrefs i.e. 
/// Vector3, Array of complex types i.e. bool(int), int({0,1,2,3}) float, string
/// </summary>
public static class PlayerPrefsX {

  #region Vector3, Quaternion
  /// <summary>
  /// Sets the vector3 value of the preference identified by key.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="vector">Vector.</param>
  public static bool SetVector3(string key, Vector3 vector) {
    // Stored as a three-element float array, so GetVector3 and GetFloatArray read the same key.
    return PlayerPrefsX.SetFloatArray(key, new float[]{vector.x, vector.y, vector.z});
  }

  /// <summary>
  /// Gets the vector3 value of the preference identified by key.
  /// </summary>
  /// <returns>Vector3 value of the key, Vector3.zero if key doesnot exists</returns>
  /// <param name="key">Key.</param>
  public static Vector3 GetVector3(string key) {
     
    float[] floatArray = GetFloatArray(key);

    // A missing key gives an empty array, so it and any stored array shorter than three yield
    // Vector3.zero. Elements past the third are ignored.
    if(floatArray.Length<3) 
	{
      return Vector3.zero;
    }

    return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
  }
  #endregion

  #region Bool Array
  /// <summary>
  /// Sets an array of bool to PlayerPrefs identified by key.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="boolArray">Bool array.</param>
  public static bool SetBoolArray(string key, params bool[] boolArray) 
  {
    // An empty array writes nothing and returns false, leaving any earlier value under the key in
    // place.
    if(boolArray.Length==0) 
	{
      return false;
    }
    StringBuilder stringBuilder = new StringBuilder();

    // Every element but the last is followed by '|', so {true, false, true} is stored as
    // "True|False|True" with no trailing separator.
    for(int i=0; i<boolArray.Length-1; i++) 
	{
      stringBuilder.Append(boolArray[i]).Append("|");
    }

    stringBuilder.Append(boolArray[boolArray.Length-1]);

    // Any exception from the store becomes a false return instead of propagating.
    try 
	{
      PlayerPrefsExt.SetString(key, stringBuilder.ToString());
    } catch(Exception) 
	{
      return false;
    }

    return true;
  }

  /// <summary>
  /// Gets an array of bool from PlayerPrefs identified by key. Size will be zero and no values if key doesnot exists
  /// </summary>
  /// <param name="key">Key.</param>
  public static bool[] GetBoolArray(string key) {
    bool[] boolArray  = new bool[0];

    if(PlayerPrefsExt.HasKey(key)) 
	{
      // Splits on the single char '|'. Each piece must parse with Convert.ToBoolean, which accepts
      // the "True"/"False" text SetBoolArray writes.
      string[] stringArray = PlayerPrefsExt.GetString(key, string.Empty).Split("|"[0]);
      boolArray = new bool[stringArray.Length];
      for(int i=0; i<stringArray.Length; i++) 
	  {
        boolArray[i] = Convert.ToBoolean(stringArray[i]);
      }
    }

    return boolArray;
  }

  /// <summary>
  /// Gets the bool array from PlayerPrefs identified by key. A default array of given size and given value 
  /// will be generated if key doesnot exists.
  /// </summary>
  /// <returns>The bool array.</returns>
  /// <param name="key">Key.</param>
  /// <param name="defaultValue">Default value.</param>
  /// <param name="defaultSize">Default size.</param>
  public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) 
  {
    // When the key exists, the stored length wins and defaultValue and defaultSize are ignored.
    if(PlayerPrefsExt.HasKey(key)) 
	{
      return GetBoolArray(key);
    } 

    // A negative defaultSize throws here. Zero returns an empty array.
    bool[] boolArray = new bool[defaultSize];

    for(int i=0; i<defaultSize; i++) 
	{
      boolArray[i] = defaultValue;
    }
    return boolArray;
  }
  #endregion

  #region Int Array
  /// <summary>
  /// Sets an array of int to PlayerPrefs identified by key.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="intArray">Int array.</param>
  public static bool SetIntArray(string key, params int[] intArray) {

    if(intArray.Length==0) 
	{
      return false;
    }

    StringBuilder stringBuilder = new StringBuilder();
    // {1, -2, 30} is stored as "1|-2|30".
    for(int i=0; i< intArray.Length-1; i++) 
	{
      stringBuilder.Append(intArray[i]).Append("|");      
    }
    stringBuilder.Append(intArray[intArray.Length-1]);

    try 
	{
      PlayerPrefsExt.SetString(key, stringBuilder.ToString());
    } catch(Exception) 
	{
      return false;
    }

    return true;

  }

  public static int[] GetIntArray(string key) 
  {
    int[] intArray  = new int[0];
    if(PlayerPrefsExt.HasKey(key)) 
	{
      string[] stringArray = PlayerPrefsExt.GetString(key, string.Empty).Split("|"[0]);
      intArray = new int[stringArray.Length];
      for(int i=0; i<stringArray.Length; i++) 
	  {
        // A piece that is not a valid Int32, such as text written under the key by another setter,
        // makes Convert.ToInt32 throw.
        intArray[i] = Convert.ToInt32(stringArray[i]);
      }
    }
    return intArray;
  }

  /// <summary>
  /// Gets the int array from PlayerPrefs identified by key. A default array of given size and given value 
  /// will be generated if key doesnot exists.
  /// </summary>
  /// <returns>The int array.</returns>
  /// <param name="key">Key.</param>
  /// <param name="defaultValue">Default value.</param>
  /// <param name="defaultSize">Default size.</param>
  public static int[] GetIntArray(string key, int defaultValue, int defaultSize) {
    // Stored values win over the defaults, as in the bool overload.
    if(PlayerPrefsExt.HasKey(key)) {
      return GetIntArray(key);
    } 
	
    int[] intArray = new int[defaultSize];
    for(int i=0; i< defaultSize; i++) {
      intArray[i] = defaultValue;
    }
    return intArray;

  }
  #endregion

  #region Float Array
  /// <summary>
  /// Sets an array of float to PlayerPrefs identified by key.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="floatArray">Float array.</param>
  public static bool SetFloatArray(string key, params float[] floatArray) {

    if(floatArray.Length==0) {
      return false;
    }

    StringBuilder stringBuilder = new StringBuilder();

    // {1, 2, 3} becomes "1|2|3". Floats are written with the current culture's number format, and
    // Convert.ToSingle reads them with the current culture as well.
    for(int i=0; i< floatArray.Length-1; i++) {
      stringBuilder.Append(floatArray[i]).Append("|");      
    }

    stringBuilder.Append(floatArray[floatArray.Length-1]);

    try {
      PlayerPrefsExt.SetString(key, stringBuilder.ToString());
    } catch(Exception) {
      return false;
    }

    return true;

  }

  /// <summary>
  /// Gets an array of float from PlayerPrefs identified by key. Size will be zero and no values if key doesnot exists
  /// </summary>
  /// <param name="key">Key.</param>
  public static float[] GetFloatArray(string key) {
    float[] floatArray  = new float[0];

    if(PlayerPrefsExt.HasKey(key)) {
      string[] stringArray = PlayerPrefsExt.GetString(key, string.Empty).Split("|"[0]);
      floatArray = new float[stringArray.Length];
      for(int i=0; i<stringArray.Length; i++) {
        floatArray[i] = Convert.ToSingle(stringArray[i]);
      }
    }
    return floatArray;
  }

  /// <summary>
  /// Gets the float array from PlayerPrefs identified by key. A default array of given size and given value 
  /// will be generated if key doesnot exists.
  /// </summary>
  /// <returns>The float array.</returns>
  /// <param name="key">Key.</param>
  /// <param name="defaultValue">Default value.</param>
  /// <param name="defaultSize">Default size.</param>
  public static float[] GetFloatArray(string key, float defaultValue, int defaultSize) {
    // A stored array of any length is returned as is, even if it differs from defaultSize.
    if(PlayerPrefsExt.HasKey(key)) {
      return GetFloatArray(key);
    } 

    float[] floatArray = new float[defaultSize];
    for(int i=0; i< defaultSize; i++) {
      floatArray[i] = defaultValue;
    }
    return floatArray;

  }
  #endregion

  #region String Array
  /// <summary>
  /// Sets an array of string to PlayerPrefs identified by key. separator will act as delimiter.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="separator">Separator.</param>
  /// <param name="stringArray">String array.</param>
  public static bool SetStringArray(string key, char separator, params string[] stringArray) {

    // Elements must not contain the separator, or they come back split into more elements. With
    // the default '\n', a multi-line element splits by line.
    if(stringArray.Length==0) {
      return false;
    }

    try {
      // {"a", "b"} with ',' is stored as "a,b".
      PlayerPrefsExt.SetString(key, String.Join(separator.ToString(),stringArray));
    } catch(Exception) {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Sets an array of string to PlayerPrefs identified by key. By default '\n' will act as delimiter.
  /// </summary>
  /// <param name="key">Key.</param>
  /// <param name="stringArray">String array.</param>
  public static bool SetStringArray(string key, params string[] stringArray) {

    // Uses '\n'. Read back with GetStringArray(key) or by passing '\n' explicitly.
    if(!SetStringArray(key, "\n"[0], stringArray)) {
      return false;
    }

    return true;

  }

  /// <summary>
  /// separator must match the one used when writing. A stored empty string yields one empty
  /// element, not an empty array.
  /// </summary>
  public static string[] GetStringArray(string key, char separator) {
    string[] stringArray = new string[0];

    if(PlayerPrefsExt.HasKey(key)) {
      stringArray =  PlayerPrefsExt.GetString(key, string.Empty).Split(separator);
    } 
    return stringArray;
  }

  /// <summary>
  /// Gets an array of string from PlayerPrefs identified by key. By default '\n' will act as delimiter. 
  /// Size will be zero and no values if key doesnot exists
  /// </summary>
  /// <param name="key">Key.</param>
  public static string[] GetStringArray(string key) {
    string[] stringArray = new string[0];

    if(PlayerPrefsExt.HasKey(key)) {
      stringArray =  PlayerPrefsExt.GetString(key, string.Empty).Split("\n"[0]);
    } 
    return stringArray;
  }

  public static string[] GetStringArray(string key, char separator, string defaultValue
    , int defaultSize) {

    // Stored values win over defaultValue and defaultSize, as in the other typed getters.
    if(PlayerPrefsExt.HasKey(key)) {
      return PlayerPrefsExt.GetString(key, string.Empty).Split(separator);
    } 

    string[] stringArray = new string[defaultSize];
    for(int i=0; i<defaultSize; i++) {
      stringArray[i] = defaultValue;
    }
    return stringArray;
  }

  /// <summary>
  /// Gets the string array from PlayerPrefs identified by key. A default array of given size and given value 
  /// will be generated if key doesnot exists.
  /// </summary>
  /// <returns>The string array.</returns>
  /// <param name="key">Key.</param>
  /// <param name="defaultValue">Default value.</param>
  /// <param name="defaultSize">Default size.</param>
  public static string[] GetStringArray(string key, string defaultValue, int defaultSize) {
    return GetStringArray(key,"\n"[0],defaultValue,defaultSize);

  }
  #endregion

}

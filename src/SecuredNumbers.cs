/*
 * Holds an int or long XORed with a random key, so the value is not kept in memory as is, and Data
 * XORs it back: value 5 with key 3 stores 6 and reads 6^3 = 5. Each set draws a new key, except in
 * fixed-key mode, where a key is drawn only while the stored key is still zero.
 */
using System;

public struct SecuredInt
{
	private int _data;
	private int _key;
	private bool _fixedKey;
	
	public SecuredInt(bool useFixedKey = false)
	{
		_data = 0;
		_key = 0;
		_fixedKey = useFixedKey;
	}
	
	public int Data
	{
		get { return _data ^ _key; }
		set
		{
			if (!_fixedKey || _key == 0)
			{
				_key = UnityEngine.Random.Range(0, int.MaxValue);
			}
			_data = (int)(value ^ _key);
		}
	}
}

public struct SecuredLong
{
	private long _data;
	private long _key;
	private bool _fixedKey;
	
	public SecuredLong(bool useFixedKey = false)
	{
		_data = 0;
		_key = 0;
		_fixedKey = useFixedKey;
	}
	
	public long Data
	{
		get { return _data ^ _key; }
		set
		{
			if (!_fixedKey || _key == 0)
			{
				_key = UnityEngine.Random.Range(0, int.MaxValue);
			}
			_data = (long)(value ^ _key);
		}
	}
}

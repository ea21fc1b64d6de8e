/*
 * Pairs a string key with an EntryValue and converts to and from the non-generic DictionaryEntry.
 */
using System;
using System.Collections;

[Serializable]
internal struct CacheEntry
{
	private string key;
	private EntryValue value;
	
	public CacheEntry(string key, EntryValue value)
	{
		// A default instance, as FromDictionaryEntry builds, still has a null key, because only
		// this constructor and the Key setter reject null.
		if (key == null)
		{
			throw new ArgumentNullException(StringDecoder.a("1?#"));
		}
		this.key = key;
		this.value = value;
	}
	
	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(StringDecoder.a(",;6/?"));
			}
			key = value;
		}
	}
	
	public EntryValue Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}
	
	public static CacheEntry FromDictionaryEntry(DictionaryEntry entry)
	{
		CacheEntry result = new CacheEntry();
		// Null parts of the source stay default, so the key may remain null; a key that is not a
		// string makes the cast throw.
		if (entry.Key != null)
		{
			result.Key = (string)entry.Key;
		}
		if (entry.Value != null)
		{
			result.Value = (EntryValue)entry.Value;
		}
		return result;
	}
	
	public static DictionaryEntry ToDictionaryEntry(CacheEntry entry)
	{
		DictionaryEntry result = default(DictionaryEntry);
		if (entry.Key != null)
		{
			result.Key = entry.Key;
		}
		result.Value = entry.Value;
		return result;
	}
}

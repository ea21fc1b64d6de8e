using System;

/// <summary>
/// The value that a CacheEntry holds.
/// </summary>
[Serializable]
internal class EntryValue
{
}

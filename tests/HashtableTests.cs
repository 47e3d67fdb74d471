/*
 * Checks LanmeZa.Hashtable. Clone must copy the keys while keeping the same value objects. The
 * typed enumerator must yield each entry as a DictionaryEntry in the order added, and must start
 * over after Reset.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;
using Hashtable = LanmeZa.Hashtable;

public class HashtableTests
{
    [Fact]
    public void CloneIsACopyThatSharesTheValues()
    {
        object value = new object();
        Hashtable table = new Hashtable { { "a", value } };
        Hashtable copy = table.Clone();
        // The entry is added after cloning, so the copy must not see it.
        table.Add("b", 2);
        Assert.True(copy.Contains("a"));
        Assert.False(copy.Contains("b"));
        Assert.Same(value, copy["a"]);
    }

    [Fact]
    public void EnumeratorVisitsEveryEntryAndAgainAfterReset()
    {
        Hashtable table = new Hashtable { { "a", 1 }, { "b", 2 } };
        Hashtable.HashtableEnumerator entries = table.GetHashtableEnumerator();
        for (int pass = 0; pass < 2; pass++)
        {
            List<string> seen = new List<string>();
            while (entries.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry)entries.Current;
                // Entry and Current must describe the same entry.
                Assert.Equal(entries.Entry, current);
                seen.Add(entries.Key + "=" + entries.Value);
            }
            Assert.Equal(new[] { "a=1", "b=2" }, seen);
            // After Reset, the second pass must list the same two entries again.
            entries.Reset();
        }
    }
}

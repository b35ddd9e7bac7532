/*
 * Round-trips an object through Converters. Its properties become string entries of a dictionary,
 * and the entries of its Dictionary property are merged in under their own keys. The way back
 * parses these entries into the typed properties and refills the dictionary.
 */
using System.Collections.Generic;
using NorlaZa;
using Xunit;

namespace PribeNex.Tests.NorlaZaParts
{
    public class ConvertersTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public bool Flag { get; set; }
            public Dictionary<string, string> Extra { get; set; } = new Dictionary<string, string>();
        }

        [Fact]
        public void ObjectRoundTripsThroughDictionary()
        {
            var source = new Sample { Name = "abc", Count = 7, Flag = true };
            source.Extra["tag"] = "9F26";
            Dictionary<string, string> map = Converters.FromObjectToDictionary(source);
            Assert.Equal("abc", map["Name"]);
            // The Extra entry appears at the top level under "tag", beside the property names.
            Assert.Equal("9F26", map["tag"]);

            var copy = (Sample)Converters.FromDictionaryToObject(map, new Sample());
            Assert.Equal("abc", copy.Name);
            // Count and Flag are rebuilt from their string forms.
            Assert.Equal(7, copy.Count);
            Assert.True(copy.Flag);
            Assert.Equal("9F26", copy.Extra["tag"]);
        }
    }
}
